/*
 * Checks storage read and write permissions when the page appears and requests any that are not
 * yet granted. On success it replaces the app's main page with a navigation page rooted at
 * SubjectListPage. On refusal it shows a message and starts over.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoVex.ViewModels
{
    public class PermissionRequestViewModel : BaseViewModel
    {
        public PermissionRequestViewModel()
        { }

        public void OnPageAppearing()
        {
            RequestPermissions();
        }

        /// <summary>
        /// This is async void, so OnPageAppearing returns at the first await and cannot observe its
        /// exceptions. If both permissions are already granted on entry, nothing happens and the
        /// main page stays as it is.
        /// </summary>
        private async void RequestPermissions()
        {
            var statusStorageRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            var statusStorageWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (statusStorageRead != PermissionStatus.Granted ||
                statusStorageWrite != PermissionStatus.Granted)
            {
                if (statusStorageRead != PermissionStatus.Granted)
                {
                    await Permissions.RequestAsync<Permissions.StorageRead>();
                }

                if (statusStorageWrite != PermissionStatus.Granted)
                {
                    await Permissions.RequestAsync<Permissions.StorageWrite>();
                }

                // Statuses are read again because the results of the requests above are discarded.
                statusStorageRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                statusStorageWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

                if (statusStorageRead == PermissionStatus.Granted &&
                statusStorageWrite == PermissionStatus.Granted)
                {
                    var navigationPage = new NavigationPage(new SubjectListPage())
                    {
                        BarBackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor1
                    };

                    Application.Current.MainPage = navigationPage;
                }
                else
                {
                    await DependencyService.Get<MessageVisualizerService>().ShowMessage("Storage Permission Denied", "To be able to work with this app, you have to accept the storage permission so the app can store words you want to learn on your device.", "OK", null);

                    // Calls itself again, so the user is asked repeatedly until both permissions
                    // are granted.
                    RequestPermissions();
                }
            }
        }
    }
}
