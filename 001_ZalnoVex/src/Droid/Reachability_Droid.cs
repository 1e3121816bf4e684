/*
 * Reports whether the device has a usable network by asking the system ConnectivityManager on each
 * call.
 */
using Android.Content;
using Android.Net;
using ZalnoVex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(Reachability_Droid))]
namespace ZalnoVex.Droid
{
    public class Reachability_Droid : IReachability
    {
        public Reachability_Droid() { }

        public bool IsConnected()
        {
            var connectivityManager = (ConnectivityManager)Forms.Context.GetSystemService(Context.ConnectivityService);

            // This is true only when an active network exists and is both available and connected.
            // With no active network, the first test fails and the others are not evaluated.
            bool isConnected = connectivityManager.ActiveNetworkInfo != null && connectivityManager.ActiveNetworkInfo.IsAvailable && connectivityManager.ActiveNetworkInfo.IsConnected;

            connectivityManager.Dispose();

            return isConnected;
        }
    }
}
