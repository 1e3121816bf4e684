/*
 * Provides the Android answers to device and app queries made through the Xamarin.Forms dependency
 * service; the iOS version check and the notch flag are both always false here.
 */
using Xamarin.Forms;
using Android.OS;

[assembly: Dependency(typeof(ZalnoVex.Droid.DeviceAndAppInformation_Droid))]
namespace ZalnoVex.Droid
{
    public class DeviceAndAppInformation_Droid : IDeviceAndAppInformation
    {
        public bool IsIos10point3OrHigher { get { return false; } }

        public string OperationSystemVersionNumber => Build.VERSION.Release;

        /// <summary>
        /// Reads the version name from the package info of the app's own package.
        /// </summary>
        public string AppVersionNumber => Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0).VersionName;

        public bool HasNotch => false;
    }
}
