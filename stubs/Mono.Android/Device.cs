// Stand-in for the Android device itself: it boots with a data folder, keeps the stack of running
// activities and runs their lifecycle on the main thread, as the system does for an installed app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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
        /// The installed app: its folder, resources and manifest.
        /// </summary>
        internal static AppPackage App { get; private set; }

        /// <summary>
        /// The last address that the device's browser opened.
        /// </summary>
        public static string BrowserAddress { get; private set; }

        /// <summary>
        /// The permission dialog on the screen, or null.
        /// </summary>
        public static PermissionRequest PendingPermissionRequest { get; private set; }

        /// <summary>
        /// The app's private storage; Environment.SpecialFolder.Personal points into it.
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
            // Environment.SpecialFolder.Personal is HOME/Documents, so the app's files go there.
            Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            Application.Instance = new Application();
        }

        /// <summary>
        /// Starts the activity marked MainLauncher in the app's assembly, as the launcher icon does.
        /// </summary>
        public static Activity LaunchApp(Assembly app)
        {
            App = new AppPackage(app);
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

        internal static void OpenBrowser(string address)
        {
            BrowserAddress = address;
        }

        internal static bool IsGranted(string permission)
        {
            var file = Path.Combine(DataFolder, "permissions");
            return File.Exists(file) && Array.IndexOf(File.ReadAllLines(file), permission) >= 0;
        }

        /// <summary>
        /// Asks the user unless every permission is granted already; a permission whose group
        /// (storage) holds a granted one is granted without asking, as on Android 6 to 10.
        /// </summary>
        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            bool groupGranted = IsGranted(Android.Manifest.Permission.ReadExternalStorage) || IsGranted(Android.Manifest.Permission.WriteExternalStorage);
            var request = new PermissionRequest(activity, permissions, requestCode);
            if (groupGranted || Array.TrueForAll(permissions, IsGranted))
                Looper.MainLooper.Post(() => request.Answer(true));
            else
                PendingPermissionRequest = request;
        }

        internal static void Grant(string permission)
        {
            if (!IsGranted(permission))
                File.AppendAllLines(Path.Combine(DataFolder, "permissions"), new[] { permission });
        }

        public sealed class PermissionRequest
        {
            private readonly Activity _activity;
            private readonly int _requestCode;

            internal PermissionRequest(Activity activity, string[] permissions, int requestCode)
            {
                _activity = activity;
                Permissions = permissions;
                _requestCode = requestCode;
            }

            public string[] Permissions { get; }

            /// <summary>
            /// The user's answer: Allow grants the permissions, Deny leaves them denied.
            /// </summary>
            public void Answer(bool allow)
            {
                if (PendingPermissionRequest == this)
                    PendingPermissionRequest = null;
                var results = new Content.PM.Permission[Permissions.Length];
                for (int i = 0; i < Permissions.Length; i++)
                {
                    if (allow)
                        Grant(Permissions[i]);
                    results[i] = IsGranted(Permissions[i]) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied;
                }
                _activity.OnRequestPermissionsResult(_requestCode, Permissions, results);
            }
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

namespace Android
{
    /// <summary>
    /// The app as installed on the device: the folder its files were built to, its manifest and the
    /// resource ids of its generated Resource class, with the values from its res/values files.
    /// </summary>
    internal class AppPackage
    {
        private static readonly Dictionary<string, string> _resourceTypes = new Dictionary<string, string>
        {
            ["Animation"] = "anim",
            ["Color"] = "color",
            ["Drawable"] = "drawable",
            ["Style"] = "style",
            ["String"] = "string"
        };
        private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public AppPackage(Assembly app)
        {
            Folder = Path.GetDirectoryName(app.Location);
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var manifest = XElement.Load(Path.Combine(Folder, "AndroidManifest.xml"));
            Package = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(android + "versionName");
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);
            foreach (var group in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                if (!_resourceTypes.TryGetValue(group.Name, out var type))
                    continue;
                foreach (var field in group.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var id = (int)field.GetValue(null);
                    _names[id] = field.Name;
                    _ids[type + "/" + field.Name] = id;
                }
            }
        }

        public string Folder { get; }

        public string Package { get; }

        public string VersionName { get; }

        public int IdOf(string type, string name)
        {
            return _ids.TryGetValue(type + "/" + name, out int id) ? id : 0;
        }

        public string NameOf(int id)
        {
            return _names.TryGetValue(id, out var name) ? name : throw new Content.Res.Resources.NotFoundException("#0x" + id.ToString("x"));
        }

        /// <summary>
        /// A value such as &lt;color name="primary"&gt; from the files in Resources/values.
        /// </summary>
        public string Value(string type, string name)
        {
            foreach (var file in Directory.GetFiles(Path.Combine(Folder, "Resources", "values"), "*.xml"))
            {
                var value = XElement.Load(file).Elements(type).FirstOrDefault(e => (string)e.Attribute("name") == name);
                if (value != null)
                    return value.Value.Trim();
            }
            throw new Content.Res.Resources.NotFoundException(type + "/" + name);
        }
    }
}
