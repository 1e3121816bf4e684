/*
 * Tells shared code which platform it runs on, by comparing Device.RuntimePlatform with the
 * platform names.
 */
using Xamarin.Forms;

namespace ZalnoVex
{
    public static class DeviceTypeHelper
    {
        public static bool IsIos => Device.RuntimePlatform == Device.iOS;

        public static bool IsAndroid => Device.RuntimePlatform == Device.Android;
    }
}
