/*
 * Restyles the Xamarin.Forms SearchBar on Android. It finds the child views inside the native
 * SearchView through their framework resource names, tints the magnifier icon black, gives the
 * text field the regular font, size and vertical centring, and makes the plate behind the text
 * transparent. Each lookup checks its result, so a view that is not found is skipped.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SearchBar), typeof(ZalnoVex.Droid.SearchbarCustomRenderer))]
namespace ZalnoVex.Droid
{
    public class SearchbarCustomRenderer : SearchBarRenderer
    {
        private Typeface _typeFaceRegular;

        public SearchbarCustomRenderer(Context context) : base(context)
        {
            // The font is loaded from the constructor's context, so it is ready before
            // OnElementChanged uses it.
            _typeFaceRegular = global::Android.Graphics.Typeface.CreateFromAsset(context.Assets, "Roboto-Regular.ttf");
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                return;
            }

            Android.Widget.SearchView searchView = Control;

            searchView.SetInputType(InputTypes.ClassText);

            int searchIconId = searchView.Context.Resources.GetIdentifier("android:id/search_mag_icon", null, null);
            // GetIdentifier returns 0 when the name is not found; the icon tint is then skipped.
            if (searchIconId > 0)
            {
                Android.Views.View searchIconView = searchView.FindViewById(searchIconId);
                if (searchIconView != null)
                {
                    (searchIconView as Android.Widget.ImageView).SetColorFilter(global::Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);
                }
            }

            int textViewId = searchView.Context.Resources.GetIdentifier("android:id/search_src_text", null, null);
            Android.Widget.EditText searchTextView = searchView.FindViewById(textViewId) as Android.Widget.EditText;
            // The as-cast yields null when the view found is not an EditText, and this check then
            // skips the text styling.
            if (searchTextView != null)
            {
                searchTextView.SetTypeface(_typeFaceRegular, TypefaceStyle.Normal);
                searchTextView.TextSize = 14;
                searchTextView.Gravity = GravityFlags.CenterVertical;
            }

            int plateId = searchView.Context.Resources.GetIdentifier("android:id/search_plate", null, null);
            Android.Views.View plateView = searchView.FindViewById(plateId);
            // The Forms transparent colour is converted to an Android colour. The null-conditional
            // call skips this step when no plate view is found.
            plateView?.SetBackgroundColor(Xamarin.Forms.Color.Transparent.ToAndroid());
        }
    }
}
