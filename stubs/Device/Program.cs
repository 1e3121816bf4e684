// The stand-in device's launcher: boots the device with a data folder (kept between starts), launches
// the app's MainLauncher activity and shows the screen as text, ended by an empty line. It then reads
// one command a line from standard input and, once the app has settled, shows the screen again.
using System;
using System.IO;
using System.Threading;
using Android.OS;
using AndroidDevice = Android.Device;

namespace Launcher
{
    public static class Program
    {
        /// <summary>
        /// The screen; what the app itself writes to the console goes to the log (standard error).
        /// </summary>
        private static TextWriter _screen;

        public static int Main(string[] args)
        {
            _screen = Console.Out;
            Console.SetOut(Console.Error);
            var data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zalnovex-device");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                    data = args[i + 1];
            }

            AndroidDevice.Boot(data);
            AndroidDevice.LaunchApp(typeof(ZalnoVex.Droid.MainActivity).Assembly);
            var screen = new Screen();
            Show(screen, "start");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit")
                    break;
                string error = null;
                if (line.StartsWith("wait "))
                {
                    if (int.TryParse(line.Substring(5), out int milliseconds) && milliseconds >= 0)
                        Thread.Sleep(milliseconds);
                    else
                        error = "not a number of milliseconds: " + line.Substring(5);
                }
                else
                    error = AndroidDevice.Run(() => screen.Execute(line));
                Show(screen, line, error);
                if (AndroidDevice.CurrentActivity == null)
                    break;
            }
            return 0;
        }

        private static void Show(Screen screen, string command, string error = null)
        {
            Settle(screen);
            _screen.WriteLine("> " + command);
            if (error != null)
                _screen.WriteLine("!! " + error);
            _screen.Write(AndroidDevice.Run(screen.Render));
            _screen.WriteLine();
            _screen.Flush();
        }

        /// <summary>
        /// Waits until the main thread is quiet and its async work is done, or waits on the user.
        /// </summary>
        private static void Settle(Screen screen)
        {
            var quiet = TimeSpan.FromMilliseconds(150);
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < deadline)
            {
                if (Looper.MainLooper.IsIdleFor(quiet) && (Looper.MainLooper.PendingOperations == 0 || AndroidDevice.Run(screen.IsAskingUser)))
                    return;
                Thread.Sleep(20);
            }
        }
    }
}
