/*
 * Shows a bar inside the current activity's content view, slides it in from the top or bottom
 * edge, and later slides or fades it out. Show wraps the bar in a fresh Container and adds that
 * wrapper, invisible, to the activity's content frame. It then waits for a global layout pass so
 * ViewMeasured can read measured heights and animate the wrapper into place. Hide and FadeAway
 * animate the same wrapper, wait the animation length, set it Gone and drop the activity
 * subscription, while a Paused activity event removes it without animating. Subclasses build
 * TextField and Button in ConstructToast, and the helpers turn System.Drawing colours into Android
 * drawables and colour lists.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Color = System.Drawing.Color;
using GraphicsColor = Android.Graphics.Color;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace Plugin.Snackbar
{
    /// <summary>
    /// Base for bars: _isShownUsingAnimation is true from Show until Hide, FadeAway or the pause
    /// removal clears it, and it gates all four of those paths.
    /// </summary>
    public abstract class BaseSnackbar : Container, ISnackbar
    {
        /// <summary>
        /// The service waits this long before fading older bars.
        /// </summary>
        private readonly int _animationDurationInMilliseconds = Service.AnimationDurations.MillisecondsForAnimation;
        /// <summary>
        /// Wrapper that is positioned, animated and hidden in place of the bar itself; each Show
        /// replaces it and adds the bar as its only child.
        /// </summary>
        private Container _animationContainer;
        /// <summary>
        /// The activity's content root; its measured height gives both the off-screen and the
        /// resting position of a bottom bar.
        /// </summary>
        private ViewGroup _contentView;
        private bool _isShownUsingAnimation;

        /// <summary>
        /// Kept so the ActivityStateChanged handler is removed from the same instance it was added
        /// to, and so the pause removal can reach the activity's UI thread.
        /// </summary>
        private ICurrentActivity _currentActivity;

        protected TextView TextField;
        protected Button Button;

        protected BaseSnackbar(Context context) : base(context)
        {
            Initialize();
        }

        protected BaseSnackbar(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        protected BaseSnackbar(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
        }

        protected BaseSnackbar(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Read only when the slide-in is computed and when Hide runs, so changing it while shown
        /// changes the direction Hide slides away.
        /// </summary>
        public SnackbarPosition Position { get; set; }

        private Color _textColor;
        public Color TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                // Converts component by component into an Android colour; while TextField is null
                // only the stored value changes.
                TextField?.SetTextColor(new GraphicsColor(_textColor.R, _textColor.G, _textColor.B, _textColor.A));
            }
        }

        public Color ButtonTintColor
        {
            get => _buttonTintColor;
            set
            {
                _buttonTintColor = value;
                Button?.SetBackgroundColor(new GraphicsColor(_buttonTintColor.R, _buttonTintColor.G, _buttonTintColor.B,
                    _buttonTintColor.A));
            }
        }

        public Func<Task> ButtonClicked { get; set; }

        public string BodyText
        {
            get => TextField?.Text;
            set
            {
                if (TextField != null)
                    TextField.Text = value;
            }
        }

        public string ActionText
        {
            get => Button?.Text;
            set
            {
                if (Button != null)
                    Button.Text = value;
            }
        }

        private Color _buttonTintColor;

        protected abstract void ConstructToast();

        protected abstract void UpdateStyling();

        public Task Show()
        {
            // A bar already shown ignores further Show calls until it has been hidden, faded or
            // removed on pause.
            if (_isShownUsingAnimation)
                return Task.CompletedTask;

            // With no current activity there is nowhere to attach the bar, so it stays unshown and
            // the flag stays false.
            var activity = CrossCurrentActivity.Current.Activity;
            if (activity == null)
                return Task.CompletedTask;

            _currentActivity = CrossCurrentActivity.Current;
            if (_currentActivity != null)
            {
                // Removing before adding keeps a single subscription when the same bar is shown
                // again.
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;
                _currentActivity.ActivityStateChanged += OnActivityStateChanged;
            }

            // Clears any ViewMeasured handler left on this view so the slide-in is hooked up only
            // once below.
            if (ViewTreeObserver.IsAlive)
                ViewTreeObserver.GlobalLayout -= ViewMeasured;

            // Set before layout finishes, so a Show called again during the slide-in returns at
            // once.
            _isShownUsingAnimation = true;

            // A bar shown before still sits in its old wrapper, which it leaves for the new one.
            _animationContainer?.RemoveView(this);
            _animationContainer = new Container(Context)
            {
                ViewOrientation = ViewOrientation.Vertical,
                Spacing = 0
            };
            _animationContainer.LayoutParameters =
                new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent, 1);

            // Stays invisible until ViewMeasured has moved it off-screen, so it is not drawn at
            // its plain layout position first.
            _animationContainer.Visibility = ViewStates.Invisible;
            _animationContainer.AddView(this);

            // Android.Resource.Id.Content is the activity's content frame; the wrapper is added on
            // top of what the page already holds.
            _contentView = (ViewGroup) activity.Window.DecorView.FindViewById(Android.Resource.Id.Content);
            _contentView.AddView(_animationContainer);
            // Raises the wrapper above sibling views in the content frame so the bar is drawn over
            // them.
            _animationContainer.BringToFront();

            // Measured heights exist only after layout, so the slide-in waits for a global layout
            // pass, and a view not yet attached first waits to attach.
            if (IsAttachedToWindow)
                ViewTreeObserver.GlobalLayout += ViewMeasured;
            else
                ViewAttachedToWindow += OnViewAttachedToWindow;
            return Task.CompletedTask;
        }

        public async Task Hide()
        {
            if (!_isShownUsingAnimation)
                return;

            if (ViewTreeObserver.IsAlive)
                ViewTreeObserver.GlobalLayout -= ViewMeasured;

            // Slides to the same off-screen spot the slide-in starts from: below the content for a
            // bottom bar, one wrapper height above zero for a top bar.
            var top = Position == SnackbarPosition.Bottom
                ? _contentView.MeasuredHeight
                : (-1) * _animationContainer.MeasuredHeight;
            var anim = ObjectAnimator.OfFloat(_animationContainer, "translationY", top);
            anim.SetDuration(_animationDurationInMilliseconds);
            anim.Start();

            // Waiting the animation length lets the slide finish before the wrapper is set Gone;
            // the wrapper stays in the content view.
            await Task.Delay(_animationDurationInMilliseconds);

            _animationContainer.Visibility = ViewStates.Gone;
            _isShownUsingAnimation = false;

            if (_currentActivity != null)
            {
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;
                _currentActivity = null;
            }
        }

        public async Task FadeAway()
        {
            if (!_isShownUsingAnimation)
                return;

            if (ViewTreeObserver.IsAlive)
                ViewTreeObserver.GlobalLayout -= ViewMeasured;

            // Fades alpha to zero instead of moving; SnackbarService uses this for older bars
            // replaced by a newer one.
            var anim = ObjectAnimator.OfFloat(_animationContainer, "alpha", 0f);
            anim.SetDuration(_animationDurationInMilliseconds);
            anim.Start();
            await Task.Delay(_animationDurationInMilliseconds);

            _animationContainer.Visibility = ViewStates.Gone;
            _isShownUsingAnimation = false;

            if (_currentActivity != null)
            {
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;
                _currentActivity = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup unhooks the button and the activity handler so the activity source
            // no longer refers to this bar.
            if (disposing)
            {
                if (Button != null)
                    Button.Click -= OnButtonClicked;
                CrossCurrentActivity.Current.ActivityStateChanged -= OnActivityStateChanged;
            }
            base.Dispose(disposing);
        }

        protected Drawable GetBorderDrawable(Context context, Color fillColor, float cornerRadius, Color borderColor, float borderWidth)
        {
            var shapeDrawable = new GradientDrawable();
            shapeDrawable.SetShape(ShapeType.Rectangle);

            // Without a context there are no display metrics to convert dips, so a bare rectangle
            // comes back with no fill, radius or stroke.
            if (context == null)
                return shapeDrawable;

            shapeDrawable.SetColor(new GraphicsColor(fillColor.R, fillColor.G, fillColor.B, fillColor.A));

            // Converts dips to pixels by screen density, e.g. a 4 dip radius at density 2 becomes
            // 8 pixels.
            var r = TypedValue.ApplyDimension(ComplexUnitType.Dip, cornerRadius, context.Resources.DisplayMetrics);
            shapeDrawable.SetCornerRadius(r);

            // The stroke width is truncated to whole pixels, so 1.5 dips at density 3 gives 4.5
            // and a 4 pixel stroke.
            var s = TypedValue.ApplyDimension(ComplexUnitType.Dip, borderWidth, context.Resources.DisplayMetrics);
            shapeDrawable.SetStroke((int) s, new GraphicsColor(borderColor.R, borderColor.G, borderColor.B, borderColor.A));

            return shapeDrawable;
        }

        protected StateListDrawable GetStateListDrawable(Drawable drawableIdle, Drawable drawablePressed, Drawable drawableDisabled)
        {
            // With no drawable at all the caller gets null rather than an empty state list.
            if (drawableIdle == null && drawablePressed == null && drawableDisabled == null)
                return null;

            var stateListDrawable = new StateListDrawable();

            // A negative attribute means that state must be absent, and a StateListDrawable uses
            // the first matching entry, so disabled and idle go before the broader pressed and
            // focused entries.
            if (drawableDisabled != null)
                stateListDrawable.AddState(new[]
                {
                    -Android.Resource.Attribute.StateFocused,
                    -Android.Resource.Attribute.StatePressed,
                    -Android.Resource.Attribute.StateEnabled
                }, drawableDisabled);

            if (drawableIdle != null)
                stateListDrawable.AddState(new[]
                {
                    -Android.Resource.Attribute.StateFocused,
                    -Android.Resource.Attribute.StatePressed,
                    Android.Resource.Attribute.StateEnabled
                }, drawableIdle);

            // Pressed and focused share one drawable; an enabled, focused view fails the first two
            // entries and matches here.
            if (drawablePressed != null)
            {
                stateListDrawable.AddState(new[] {Android.Resource.Attribute.StatePressed}, drawablePressed);
                stateListDrawable.AddState(new[] {Android.Resource.Attribute.StateFocused}, drawablePressed);
            }

            return stateListDrawable;
        }

        /// <summary>
        /// Same state sets and order as GetStateListDrawable, paired by index with the colours;
        /// each GraphicsColor becomes its packed int, and the pressed colour also serves focused.
        /// </summary>
        protected static ColorStateList GetColorStateList(Color colorIdle, Color colorPressed, Color colorDisabled)
        {
            return new ColorStateList(
                new[]
                {
                    new[]
                    {
                        -Android.Resource.Attribute.StateFocused,
                        -Android.Resource.Attribute.StatePressed,
                        -Android.Resource.Attribute.StateEnabled
                    },
                    new[]
                    {
                        -Android.Resource.Attribute.StateFocused,
                        -Android.Resource.Attribute.StatePressed,
                        Android.Resource.Attribute.StateEnabled
                    },
                    new[] {Android.Resource.Attribute.StatePressed},
                    new[] {Android.Resource.Attribute.StateFocused}
                },
                new int[]
                {
                    new GraphicsColor(colorDisabled.R, colorDisabled.G, colorDisabled.B, colorDisabled.A),
                    new GraphicsColor(colorIdle.R, colorIdle.G, colorIdle.B, colorIdle.A),
                    new GraphicsColor(colorPressed.R, colorPressed.G, colorPressed.B, colorPressed.A),
                    new GraphicsColor(colorPressed.R, colorPressed.G, colorPressed.B, colorPressed.A)
                });
        }

        private void Initialize()
        {
            // Subclasses create TextField and Button here; the click handler is wired only if
            // Button was assigned.
            ConstructToast();

            if (Button != null)
                Button.Click += OnButtonClicked;
        }

        private void OnViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
        {
            // One-shot: unhooks itself, then waits for layout through the observer of the now
            // attached view.
            e.AttachedView.ViewAttachedToWindow -= OnViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += ViewMeasured;
        }

        private void OnActivityStateChanged(object sender, ActivityEventArgs e)
        {
            // When the current activity is Paused, the Snackbar hides itself without animating
            if (e.Event == ActivityEvent.Paused)
                RemoveFromPreviousActivity();
        }

        private void ViewMeasured(object sender, EventArgs e)
        {
            var viewTreeObserver = sender as ViewTreeObserver;
            // Removing itself makes the slide-in run once per show instead of on every later
            // layout pass.
            if (viewTreeObserver != null && viewTreeObserver.IsAlive)
                viewTreeObserver.GlobalLayout -= ViewMeasured;

            // With a content height of 1920 and a wrapper height of 150, a bottom bar is placed at
            // Y 1920 and animated to translationY 1770, while a top bar is placed at -150 and
            // animated to 0.
            var initialPosition = Position == SnackbarPosition.Bottom
                ? _contentView.MeasuredHeight
                : (-1) * _animationContainer.MeasuredHeight;
            _animationContainer.SetY(initialPosition);
            _animationContainer.Visibility = ViewStates.Visible;

            var top = Position == SnackbarPosition.Bottom
                ? _contentView.MeasuredHeight - _animationContainer.MeasuredHeight
                : 0;

            var anim = ObjectAnimator.OfFloat(_animationContainer, "translationY", top);
            anim.SetDuration(_animationDurationInMilliseconds);
            anim.Start();
        }

        private void RemoveFromPreviousActivity()
        {
            // Unhooked at once so further activity events do not schedule more removals.
            if (_currentActivity != null)
                _currentActivity.ActivityStateChanged -= OnActivityStateChanged;

            // Runs off the UI thread after a short delay, so the flag, the field and the visibility
            // are changed back on the UI thread through RunOnUiThread, where Hide and FadeAway run.
            Task.Run(async () =>
            {
                await Task.Delay(100);

                _currentActivity?.Activity?.RunOnUiThread(() =>
                {
                    // A Hide or FadeAway that finished during the delay has already cleared the
                    // flag, so nothing is changed twice.
                    if (!_isShownUsingAnimation)
                        return;

                    _isShownUsingAnimation = false;
                    _animationContainer.Visibility = ViewStates.Gone;
                    _currentActivity = null;
                });
            });
        }

        /// <summary>
        /// async void because it is an event handler; the action is invoked first, and the bar then
        /// slides away whether or not an action was set.
        /// </summary>
        private async void OnButtonClicked(object sender, EventArgs e)
        {
            if (ButtonClicked != null)
            {
                ButtonClicked?.Invoke();
            }
            await Hide();
        }
    }
}
