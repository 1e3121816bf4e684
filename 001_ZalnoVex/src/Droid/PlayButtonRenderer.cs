/*
 * Drives a PlayButton from raw Android touch events. A press swaps in the pressed image; lifting
 * restores the normal image and runs the button's command. The renderer keeps the current element
 * in a field and holds one Touch subscription until it is disposed.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using ZalnoVex.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ZalnoVex.PlayButton), typeof(PlayButtonRenderer))]
namespace ZalnoVex.Droid
{
    public class PlayButtonRenderer : ViewRenderer
    {
        private PlayButton _playButton;

        public PlayButtonRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            // The cast throws if the element is not a PlayButton. A null NewElement on detach
            // stores null, which OnTouch then ignores.
            _playButton = (PlayButton)e.NewElement;

            // Removed before it is added, so a new element keeps one subscription; unsubscribed in
            // Dispose.
            Touch -= OnTouch;
            Touch += OnTouch;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Touch -= OnTouch;
            }

            base.Dispose(disposing);
        }

        public override void SetOnTouchListener(global::Android.Views.View.IOnTouchListener l)
        {
            base.SetOnTouchListener(l);
        }

        private void OnTouch(object sender, global::Android.Views.View.TouchEventArgs touchEventArgs)
        {
            if (_playButton == null)
            {
                return;
            }

            switch (touchEventArgs.Event.Action)
            {
                // Only Down and Up are handled; Move and Cancel leave the image unchanged.
                case MotionEventActions.Down:
                    _playButton.ButtonImageSource = ImageSource.FromFile("play_pressed.png");
                    break;
                case MotionEventActions.Up:
                    _playButton.ButtonImageSource = ImageSource.FromFile("play.png");
                    // Execute is called with a null parameter and no null check, so Command must
                    // be set.
                    _playButton.Command.Execute(null);
                    break;
            }
        }
    }
}
