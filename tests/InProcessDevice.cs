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
            while (Device.Run(() => Device.PendingPermissionRequest) == null)
                System.Threading.Thread.Sleep(10);
            Device.Run(() => Device.PendingPermissionRequest.Answer(true));
            Settle();
            return splash;
        });

        public static void StartApp()
        {
            _ = _app.Value;
        }

        /// <summary>
        /// Waits until the main thread is quiet and its async work is done.
        /// </summary>
        public static void Settle()
        {
            do
            {
                Device.WaitUntilIdle(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(10));
            }
            while (Android.OS.Looper.MainLooper.PendingOperations > 0);
        }
    }
}
