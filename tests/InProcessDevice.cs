using System;
using Android;
using Android.App;

namespace Tests
{
    /// <summary>
    /// One stand-in device inside the test process, booted once with the app launched on it as the
    /// launcher does, for tests that call the app's and the plugin's classes directly.
    /// </summary>
    public static class InProcessDevice
    {
        private static readonly Lazy<Activity> _app = new Lazy<Activity>(() =>
        {
            Device.Boot(Launcher.FreshData());
            var splash = Device.LaunchApp(typeof(ZalnoVex.Droid.MainActivity).Assembly);
            Settle();
            return splash;
        });

        public static void StartApp()
        {
            _ = _app.Value;
        }

        public static void Settle()
        {
            Device.WaitUntilIdle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10));
        }
    }
}
