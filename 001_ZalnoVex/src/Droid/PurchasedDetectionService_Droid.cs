/*
 * Android implementation of the purchase flag, registered with the Xamarin.Forms
 * DependencyService. It opens one private shared-preferences file and its editor in the
 * constructor. The flag is stored as an int under FullVersionIAPKey.
 */
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;

[assembly: Dependency(typeof(ZalnoVex.Droid.PurchasedDetectionService_Droid))]

namespace ZalnoVex.Droid
{
    public class PurchasedDetectionService_Droid : IPurchaseDetectionService
    {
        private ISharedPreferences _preferences;
        private ISharedPreferencesEditor _preferenceEditor;
        const string FullVersionIAPKey = "FullVersionIAPKey"; 

        public PurchasedDetectionService_Droid()
        {
            _preferences = Xamarin.Forms.Forms.Context.GetSharedPreferences("evroLia", FileCreationMode.Private);
            _preferenceEditor = _preferences.Edit();
        }
 
        public Task<bool> IsFullVersionPurchased()
        {
            // A missing key reads as 0, so anything other than a stored 1 counts as not purchased.
            if (_preferences.GetInt(FullVersionIAPKey, 0) == 1)
                return Task.FromResult(true);

            return Task.FromResult(false);
        }

        public Task SetFullVersionsIsPurchased()
        {
            _preferenceEditor.PutInt(FullVersionIAPKey, 1);
            // Commit writes the value synchronously before the completed task is returned.
            _preferenceEditor.Commit();

            return Task.CompletedTask;
        }
    }
}
