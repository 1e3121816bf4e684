using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalnoVex
{
    public class App : Application
    {
        /// <summary>
        /// The theme colours are app resources, so the pages can use them as StaticResource and
        /// DynamicResource. The subjects show only once the storage permissions are granted.
        /// </summary>
        public App()
        {
            Resources = new ResourceDictionary
            {
                { "ColorBaseColor1", AppConfigConstants.AppTheme.ColorBaseColor1 },
                { "ColorBaseColor2", AppConfigConstants.AppTheme.ColorBaseColor2 },
                { "ColorBaseColor3", AppConfigConstants.AppTheme.ColorBaseColor3 }
            };

            DependencyService.Register<NavigationService>();
            DependencyService.Register<MessageVisualizerService>();

            if (StoragePermissionsGranted())
            {
                MainPage = new NavigationPage(new SubjectListPage())
                {
                    BarBackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor1
                };
            }
            else
            {
                MainPage = new PermissionRequestPage();
            }
        }

        protected override void OnSleep()
        {
            MessagingCenter.Send(this, "OnSleep");
        }

        protected override void OnResume()
        {
            MessagingCenter.Send(this, "OnResume");
        }

        /// <summary>
        /// The status checks answer at once, so they are read without awaiting.
        /// </summary>
        static bool StoragePermissionsGranted()
        {
            return Permissions.CheckStatusAsync<Permissions.StorageRead>().Result == PermissionStatus.Granted &&
                   Permissions.CheckStatusAsync<Permissions.StorageWrite>().Result == PermissionStatus.Granted;
        }
    }
}
