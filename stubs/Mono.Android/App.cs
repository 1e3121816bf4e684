// Stand-in for Android's application model: Context with its services, Application, Activity with its
// lifecycle and permission requests, and the Activity attribute read by the device.
using System;
using Android.Content.Res;
using Android.Content;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Activity's lifecycle runs when the device calls the internal Perform methods, which call the
    /// virtual On methods; the base versions pass each event to every callback registered on the
    /// single Application instance. Resources, the package name and permission checks come from
    /// Device.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public virtual Resources Resources => Device.Resources;

        public virtual Context ApplicationContext => App.Application.Context;

        public AssetManager Assets { get; } = new AssetManager();

        public string PackageName => Device.App.Package;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public const string ConnectivityService = "connectivity";

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only "connectivity" gives a service in this stub; every other name gives null,
            // unlike Android, which returns a manager for each system service it defines.
            return name == ConnectivityService ? new Net.ConnectivityManager() : null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(name);
        }

        public PM.Permission CheckSelfPermission(string permission)
        {
            return Device.IsGranted(permission) ? PM.Permission.Granted : PM.Permission.Denied;
        }

        /// <summary>
        /// An ActionView intent opens the address in the device's browser.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            // Any other intent does nothing in this stub, unlike Android, which starts a matching
            // activity or throws ActivityNotFoundException when none can handle it.
            if (intent.Action == Intent.ActionView)
                Device.OpenBrowser(intent.Data.ToString());
        }

        /// <summary>
        /// Creates the activity and runs its lifecycle, as the device does for an explicit intent.
        /// </summary>
        public virtual void StartActivity(Type type)
        {
            Device.StartActivity(this as App.Activity, type);
        }
    }
}

namespace Android.App
{
    /// <summary>
    /// The app's process-wide context; the device creates one when it boots.
    /// </summary>
    public class Application : Content.Context
    {
        private readonly System.Collections.Generic.List<IActivityLifecycleCallbacks> _callbacks = new System.Collections.Generic.List<IActivityLifecycleCallbacks>();

        internal static Application Instance { get; set; }

        public static Content.Context Context => Instance;

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            _callbacks.Add(callback);
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in _callbacks.ToArray())
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityStarted(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityStopped(Activity activity);
            void OnActivityDestroyed(Activity activity);
        }
    }

    public class Activity : Content.Context
    {
        public Activity()
        {
            Window = new Views.Window(this);
        }

        public Views.Window Window { get; }

        public Application Application => Application.Instance;

        public bool IsFinishing { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        protected virtual void OnStart()
        {
            Application.Dispatch(c => c.OnActivityStarted(this));
        }

        protected virtual void OnResume()
        {
            Application.Dispatch(c => c.OnActivityResumed(this));
        }

        protected virtual void OnPause()
        {
            Application.Dispatch(c => c.OnActivityPaused(this));
        }

        protected virtual void OnStop()
        {
            Application.Dispatch(c => c.OnActivityStopped(this));
        }

        protected virtual void OnDestroy()
        {
            Application.Dispatch(c => c.OnActivityDestroyed(this));
            Window.DecorView.DetachFromWindow();
        }

        /// <summary>
        /// The hardware back button: by default the activity closes.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            Device.Finish(this);
        }

        public void SetContentView(Views.View view)
        {
            var content = (Views.ViewGroup)Window.DecorView.FindViewById(Resource.Id.Content);
            content.RemoveAllViews();
            content.AddView(view);
        }

        /// <summary>
        /// Shows the device's permission dialog; the answer comes back in OnRequestPermissionsResult.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Device.RequestPermissions(this, permissions, requestCode);
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults)
        {
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        internal void PerformCreate(Bundle bundle) => OnCreate(bundle);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }
}
