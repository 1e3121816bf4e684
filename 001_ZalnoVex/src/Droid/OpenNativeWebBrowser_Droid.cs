/*
 * Opens addresses in whichever app handles a view intent, started from the activity that the
 * CurrentActivity plugin reports. One method takes any URL; the other opens a fixed store listing.
 */
using System;
using Android.Content;
using Android.Net;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(ZalnoVex.Droid.OpenNativeWebBrowser_Droid))]
namespace ZalnoVex.Droid
{
    public class OpenNativeWebBrowser_Droid : IOpenNativeWebBrowser
    {
        public OpenNativeWebBrowser_Droid() { }

        public void OpenUrl(string url)
        {
            try
            {
                // Any exception, whether from parsing or from no app handling the intent, is
                // caught and ignored, so a failed open does nothing.
                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                CrossCurrentActivity.Current.Activity.StartActivity(intent);
            }
            catch (Exception)
            {

            }
        }

        public void RequestAppRating()
        {
            try
            {
                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=com.example.studyapp"));
                CrossCurrentActivity.Current.Activity.StartActivity(intent);
            }
            catch (Exception)
            {

            }
        }
    }
}
