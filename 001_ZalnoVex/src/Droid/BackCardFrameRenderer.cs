/*
 * Android renderer for BackCardFrame that reuses the stock Frame rendering and, once an element is
 * attached, replaces the native view's background with the material_drop_shadow drawable.
 */
using Android.Content;
using ZalnoVex.Droid;
using ZalnoVex;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BackCardFrame), typeof(BackCardFrameRenderer))]
namespace ZalnoVex.Droid
{
    public class BackCardFrameRenderer : FrameRenderer
    {
        public BackCardFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            
            // NewElement is null when the renderer is being detached, so the background is set
            // only for an attached element.
            if (e.NewElement != null)
            {
                SetBackgroundResource(Resource.Drawable.material_drop_shadow);
            }
        }
    }
}
