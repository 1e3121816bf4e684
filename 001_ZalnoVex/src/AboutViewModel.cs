/*
 * Backs the about page with three commands. One opens the purchase page as a modal inside a
 * navigation page that has the theme's bar colour, one opens a fixed store address in the native
 * browser, and one asks the platform to rate the app.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoVex
{
    public class AboutViewModel : BaseViewModel
    {
        const string MoreAppsUrl = "https://play.google.com/store/apps/developer?id=com.example";

        /// <summary>
        /// Each read of this property builds a new Command.
        /// </summary>
        public ICommand OpenPurchasePageCommand => new Command(async () =>
        {
            var rootPage = new NavigationPage(new PurchasePage())
            {
                BarBackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor1
            };
            await DependencyService.Get<NavigationService>().GoToModalPage(rootPage);
        });

        public ICommand OpenMoreAppsCommand => new Command(() => DependencyService.Get<IOpenNativeWebBrowser>().OpenUrl(MoreAppsUrl));

        public ICommand RateAppCommand => new Command(() => DependencyService.Get<IOpenNativeWebBrowser>().RequestAppRating());
    }
}
