// Stand-in for the Plugin.CurrentActivity package: it follows the app's activities through the
// application's lifecycle callbacks and reports their state changes.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    /// <summary>
    /// Follows the app's current activity: Init sets Activity and registers the implementation for
    /// lifecycle callbacks once per application; the created and resumed callbacks make their
    /// activity the current one, a destroyed callback clears it only when it is the current one,
    /// and each callback then raises ActivityStateChanged with its event.
    /// </summary>
    public enum ActivityEvent
    {
        Created,
        Resumed,
        Paused,
        Destroyed,
        Started,
        Stopped
    }

    public class ActivityEventArgs : EventArgs
    {
        public ActivityEventArgs(Activity activity, ActivityEvent ev)
        {
            Activity = activity;
            Event = ev;
        }

        public Activity Activity { get; }

        public ActivityEvent Event { get; }
    }

    public interface ICurrentActivity
    {
        event EventHandler<ActivityEventArgs> ActivityStateChanged;

        Activity Activity { get; set; }

        Context AppContext { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        private static readonly Lazy<ICurrentActivity> _current = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => _current.Value;
    }

    internal class CurrentActivityImplementation : ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        private Application _application;

        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public Activity Activity { get; set; }

        public Context AppContext => Application.Context;

        /// <summary>
        /// Starts following the activities of the activity's application; registers only once.
        /// </summary>
        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
            if (_application == activity.Application)
                return;
            _application = activity.Application;
            _application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Activity = activity;
            Raise(activity, ActivityEvent.Created);
        }

        public void OnActivityStarted(Activity activity)
        {
            Raise(activity, ActivityEvent.Started);
        }

        public void OnActivityResumed(Activity activity)
        {
            Activity = activity;
            Raise(activity, ActivityEvent.Resumed);
        }

        public void OnActivityPaused(Activity activity)
        {
            Raise(activity, ActivityEvent.Paused);
        }

        public void OnActivityStopped(Activity activity)
        {
            Raise(activity, ActivityEvent.Stopped);
        }

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity)
                Activity = null;
            Raise(activity, ActivityEvent.Destroyed);
        }

        private void Raise(Activity activity, ActivityEvent ev)
        {
            ActivityStateChanged?.Invoke(this, new ActivityEventArgs(activity, ev));
        }
    }
}
