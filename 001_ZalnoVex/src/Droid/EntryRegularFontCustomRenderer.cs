/*
 * Restyles Xamarin.Forms Entry controls on Android. When the native EditText exists, it gets the
 * regular font, a fixed size, no padding or background and the primary text colour, and the caret
 * jumps to the end of the text whenever the field gains focus.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(ZalnoVex.Droid.EntryRegularFontCustomRenderer))]
namespace ZalnoVex.Droid
{
    public class EntryRegularFontCustomRenderer : EntryRenderer
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the font is loaded from the
        /// application's assets once per renderer.
        /// </summary>
        private Typeface _typeFaceRegular = global::Android.Graphics.Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Regular.ttf");

        public EntryRegularFontCustomRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            EditText editText = Control;
            // The native control can still be missing when this runs; styling is skipped until it
            // exists.
            if (editText == null)
            {
                return;
            }
            editText.SetTypeface(_typeFaceRegular, TypefaceStyle.Normal);
            editText.TextSize = 14;
            editText.TextAlignment = global::Android.Views.TextAlignment.ViewStart;
            editText.SetPadding(0, 0, 0, 0);
            // This assignment replaces any input type the base renderer set with only the
            // sentence-capitalisation flag.
            editText.InputType = global::Android.Text.InputTypes.TextFlagCapSentences;
            // Resource id 0 removes the background drawable.
            editText.SetBackgroundResource(0);
            editText.SetTextColor(this.Resources.GetColorStateList(Resource.Color.primary));
            editText.FocusChange += OnFocusChanged;
        }

        private void OnFocusChanged(object sender, global::Android.Views.View.FocusChangeEventArgs args)
        {
            if (args.HasFocus)
            {
                EditText editText = sender as EditText;
                if (editText != null)
                {
                    // Setting the selection at Text.Length puts the caret after the last
                    // character, e.g. position 5 for a five-character text.
                    editText.SetSelection(editText.Text.Length);
                }
            }
        }
    }
}
