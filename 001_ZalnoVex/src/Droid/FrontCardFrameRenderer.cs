/*
 * Gives FrontCardFrame views on Android a drawable resource as their background in place of the
 * standard frame background, applied whenever the renderer is attached to a new element.
 */
using Android.Content;
using Android.Views;
using ZalnoVex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ZalnoVex.FrontCardFrame), typeof(FrontCardFrameRenderer))]
namespace ZalnoVex.Droid
{
    public class FrontCardFrameRenderer : FrameRenderer
    {
        public FrontCardFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // This only runs when NewElement is non-null, so the detach case, where only
                // OldElement is set, changes nothing.
                SetBackgroundResource(Resource.Drawable.shadow_card_list);
            }
        }
    }
}
