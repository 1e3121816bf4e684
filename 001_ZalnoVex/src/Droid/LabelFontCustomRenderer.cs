/*
 * Three label renderers map the LabelRegularFont, LabelItalicFont and LabelBoldFont types to
 * matching font assets. Each loads its typeface from the application's assets when constructed and
 * sets it on the native text view after every property change of the label. If the field is null
 * at that point, the typeface is loaded again. Any exception is sent to analytics and does not
 * propagate.
 */
using System;
using Android.Content;
using Android.Graphics;
using ZalnoVex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ZalnoVex.LabelRegularFont), typeof(LabelRegularFontCustomRenderer))]
[assembly: ExportRenderer(typeof(ZalnoVex.LabelItalicFont), typeof(LabelItalicFontCustomRenderer))]
[assembly: ExportRenderer(typeof(ZalnoVex.LabelBoldFont), typeof(LabelBoldFontCustomRenderer))]
namespace ZalnoVex.Droid
{
    public class LabelRegularFontCustomRenderer : LabelRenderer
    {
        /// <summary>
        /// This is created in the field initializer. The null check in OnElementPropertyChanged
        /// loads it again if the field is null.
        /// </summary>
        private Typeface _typeFaceRegular = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Regular.ttf");

        public LabelRegularFontCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The base handling runs first, so the typeface set below is the last one applied for
            // this change.
            base.OnElementPropertyChanged(sender, e);

            try
            {
                if (_typeFaceRegular == null)
                {
                    _typeFaceRegular = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Regular.ttf");
                }

                // Control can be null before the native view exists; in that case the
                // null-conditional call applies nothing.
                Control?.SetTypeface(_typeFaceRegular, TypefaceStyle.Normal);
            }
            catch (Exception ex)
            {
                // The exception text is logged and not rethrown, so the label keeps whatever
                // typeface it already had.
                AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryException, ex.ToString());
            }
        }
    }

    /// <summary>
    /// This follows the same flow as the regular renderer with the italic asset. The style is
    /// Normal because the slant comes from the font file itself.
    /// </summary>
    public class LabelItalicFontCustomRenderer : LabelRenderer
    {
        private Typeface _typeFaceItalic = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Italic.ttf");

        public LabelItalicFontCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try
            {
                if (_typeFaceItalic == null)
                {
                    _typeFaceItalic = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Italic.ttf");
                }

                Control?.SetTypeface(_typeFaceItalic, TypefaceStyle.Normal);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryException, ex.ToString());
            }
        }
    }

    /// <summary>
    /// This follows the same flow again with the bold asset, also applied with Normal style because
    /// the weight comes from the font file.
    /// </summary>
    public class LabelBoldFontCustomRenderer : LabelRenderer
    {
        private Typeface _typeFaceBold = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Bold.ttf");

        public LabelBoldFontCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            try
            {
                if (_typeFaceBold == null)
                {
                    _typeFaceBold = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "Roboto-Bold.ttf");
                }

                Control?.SetTypeface(_typeFaceBold, TypefaceStyle.Normal);
            }
            catch (Exception ex)
            {
                AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryException, ex.ToString());
            }
        }
    }
}
