// Stand-in for Xamarin.Essentials' MainThread: work goes to the device's main looper.
using System;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => Looper.MainLooper.IsCurrentThread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }
    }
}
