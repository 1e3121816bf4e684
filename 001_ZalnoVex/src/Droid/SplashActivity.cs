/*
 * Launcher activity that shows the splash theme and starts MainActivity once it resumes. NoHistory
 * keeps it off the back stack after it is left.
 */
using AndroidX.AppCompat.App;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace ZalnoVex.Droid
{
    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// This override is empty and does not call the base, so Back is ignored while the splash
        /// is showing.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Going through a thread-pool thread and then back to the UI thread posts the start of
            // MainActivity so it runs after OnResume has returned.
            System.Threading.ThreadPool.QueueUserWorkItem(o => LoadActivity());
        }

        void LoadActivity()
        {
            RunOnUiThread(() =>
            {
                StartActivity(typeof(MainActivity));
            });
        }
    }
}
