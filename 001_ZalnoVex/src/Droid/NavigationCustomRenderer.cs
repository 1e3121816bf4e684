/*
 * Replaces the Android renderer for every NavigationPage so that page transitions use the app's
 * own animations. OnPushAsync and OnElementChanged only defer to the base class. The change is in
 * SetupPageTransition, which gives each fragment transaction four animation resources.
 */
using Android.Content;
using AndroidX.Fragment.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(ZalnoVex.Droid.NavigationCustomRenderer))]
namespace ZalnoVex.Droid
{
    public class NavigationCustomRenderer : Xamarin.Forms.Platform.Android.AppCompat.NavigationPageRenderer
    {
        public NavigationCustomRenderer(Context context) : base(context)
        {
        }

        protected override System.Threading.Tasks.Task<bool> OnPushAsync(Page view, bool animated)
        {
            return base.OnPushAsync(view, animated);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
        }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            // SetCustomAnimations takes enter, exit, popEnter and popExit in that order. On a pop
            // the two pairs are swapped, so going back plays pop_enter and pop_exit as the main
            // transition.
            if (isPush)
            {
                transaction.SetCustomAnimations(Resource.Animation.enter, Resource.Animation.exit, Resource.Animation.pop_enter, Resource.Animation.pop_exit);
            }
            else
            {
                transaction.SetCustomAnimations(Resource.Animation.pop_enter, Resource.Animation.pop_exit, Resource.Animation.enter, Resource.Animation.exit);
            }
        }
    }
}
