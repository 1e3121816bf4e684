// Stand-in for the Android device itself: it boots with a data folder, keeps the stack of running
// activities and runs their lifecycle on the main thread, as the system does for an installed app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;

namespace Android
{
    public static class Device
    {
        private static readonly List<Activity> _activities = new List<Activity>();

        public static Content.Res.Resources Resources { get; } = new Content.Res.Resources();

        /// <summary>
        /// The app's private storage; Environment.SpecialFolder.Personal points here.
        /// </summary>
        public static string DataFolder { get; private set; }

        /// <summary>
        /// The activity in front, or null when the app has closed.
        /// </summary>
        public static Activity CurrentActivity
        {
            get
            {
                lock (_activities)
                {
                    return _activities.Count == 0 ? null : _activities[_activities.Count - 1];
                }
            }
        }

        public static void Boot(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Application.Instance = new Application();
        }

        /// <summary>
        /// Starts the activity marked MainLauncher in the app's assembly, as the launcher icon does.
        /// </summary>
        public static Activity LaunchApp(Assembly app)
        {
            foreach (var type in app.GetTypes())
            {
                if (type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    return Launch(type);
            }
            throw new InvalidOperationException("The app has no MainLauncher activity.");
        }

        public static Activity Launch(Type activityType)
        {
            return Run(() =>
            {
                StartActivity(null, activityType);
                return CurrentActivity;
            });
        }

        /// <summary>
        /// Runs the function on the main thread and waits for its result.
        /// </summary>
        public static T Run<T>(Func<T> function)
        {
            if (Looper.MainLooper.IsCurrentThread)
                return function();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Looper.MainLooper.Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw error;
            return result;
        }

        public static void Run(Action action)
        {
            Run(() =>
            {
                action();
                return 0;
            });
        }

        /// <summary>
        /// Waits until the main thread has been quiet for the given time; false when it never was.
        /// </summary>
        public static bool WaitUntilIdle(TimeSpan quiet, TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (!Looper.MainLooper.IsIdleFor(quiet))
            {
                if (DateTime.UtcNow > deadline)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// The hardware back button, handed to the activity in front.
        /// </summary>
        public static void Back()
        {
            Run(() => CurrentActivity?.OnBackPressed());
        }

        internal static void StartActivity(Activity from, Type type)
        {
            var previous = CurrentActivity;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            lock (_activities)
            {
                _activities.Add(activity);
            }
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            if (previous == null)
                return;
            previous.PerformStop();
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Finish(previous);
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            bool wasInFront = activity == CurrentActivity;
            lock (_activities)
            {
                _activities.Remove(activity);
            }
            if (wasInFront)
            {
                activity.PerformPause();
                var next = CurrentActivity;
                next?.PerformStart();
                next?.PerformResume();
                activity.PerformStop();
            }
            activity.PerformDestroy();
        }
    }
}
