// Stand-in for Android's view system: the view tree, attaching to a window, and the layout pass
// that measures attached views and then raises ViewTreeObserver.GlobalLayout.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Start = 8388611,
        CenterVertical = 16,
        Center = 17
    }

    public enum TextAlignment
    {
        Inherit = 0,
        ViewStart = 5
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }

        /// <summary>
        /// The times, coordinates and meta state are dropped and only the action is kept; Android's
        /// MotionEvent records all of them.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
        {
            return new MotionEvent(action);
        }
    }

    /// <summary>
    /// An activity's window: its decor view holds the content view, and it runs the layout passes.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        private bool _layoutRequested;

        public Window(Context context)
        {
            var decor = new FrameLayout(context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
            decor.AddView(new FrameLayout(context)
            {
                Id = Resource.Id.Content,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            });
            DecorView = decor;
            decor.AttachToWindow(this);
        }

        public View DecorView { get; }

        internal ViewTreeObserver Observer { get; } = new ViewTreeObserver();

        internal void RequestLayout()
        {
            if (_layoutRequested)
                return;
            _layoutRequested = true;
            Looper.MainLooper.Post(() =>
            {
                _layoutRequested = false;
                if (!DecorView.IsAttachedToWindow)
                    return;
                var metrics = DecorView.Context?.Resources.DisplayMetrics ?? Device.Resources.DisplayMetrics;
                DecorView.Measure(metrics.WidthPixels, metrics.HeightPixels);
                Observer.DispatchOnGlobalLayout();
            });
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>
        /// This is always true in this stub; on Android the observer a view hands out before it is
        /// attached dies when the view attaches, and calls on it then throw.
        /// </summary>
        public bool IsAlive => true;

        public event EventHandler GlobalLayout;

        internal void DispatchOnGlobalLayout()
        {
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }
    }

    public class View : Java.Lang.Object
    {
        private ViewTreeObserver _detachedObserver;
        private Window _window;
        private ViewStates _visibility;
        private ViewGroup.LayoutParams _layoutParameters;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool IsFocused { get; private set; }

        public Content.Res.Resources Resources => Context?.Resources ?? Device.Resources;

        public TextAlignment TextAlignment { get; set; }

        public int MinimumHeight { get; private set; }

        public Context Context { get; }

        /// <summary>
        /// Ids start at 0 here, not at Android's NO_ID (-1), so looking up 0 finds the first view
        /// that was given no id.
        /// </summary>
        public int Id { get; set; }

        public ViewGroup Parent { get; internal set; }

        public bool IsAttachedToWindow => _window != null;

        internal Window AttachedWindow => _window;

        /// <summary>
        /// The window's observer once attached; before that an observer of the view's own.
        /// </summary>
        public ViewTreeObserver ViewTreeObserver => _window?.Observer ?? (_detachedObserver ?? (_detachedObserver = new ViewTreeObserver()));

        public ViewStates Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                RequestLayout();
            }
        }

        public float Alpha { get; set; } = 1f;

        public float TranslationY { get; set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters
        {
            get => _layoutParameters;
            set
            {
                _layoutParameters = value;
                RequestLayout();
            }
        }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public int Width => MeasuredWidth;

        public int Height => MeasuredHeight;

        public bool PerformClick()
        {
            if (Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// A touch on the screen: the Touch handlers get it first, else the listener.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            // With no handler that handles the touch, this returns false; on Android the view's
            // own touch handling runs next and may still consume it.
            return _touchListener?.OnTouch(this, e) ?? false;
        }

        private IOnTouchListener _touchListener;

        public virtual void SetOnTouchListener(IOnTouchListener l)
        {
            _touchListener = l;
        }

        public bool RequestFocus()
        {
            // Focus is always granted and no other view loses it; Android returns false for a view
            // that cannot take focus and moves focus away from the view that had it.
            if (!IsFocused)
            {
                IsFocused = true;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            }
            return true;
        }

        public void ClearFocus()
        {
            if (IsFocused)
            {
                IsFocused = false;
                FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
            }
        }

        /// <summary>
        /// Resource 0 clears the background.
        /// </summary>
        public void SetBackgroundResource(int resid)
        {
            Background = resid == 0 ? null : Resources.GetDrawable(resid);
        }

        public void SetMinimumHeight(int minHeight)
        {
            MinimumHeight = minHeight;
        }

        /// <summary>
        /// Views are laid out from the top of their parent, so Y is the translation.
        /// </summary>
        public void SetY(float y)
        {
            TranslationY = y;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
            RequestLayout();
        }

        public void SetBackgroundColor(Graphics.Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void BringToFront()
        {
            Parent?.MoveToFront(this);
        }

        public virtual View FindViewById(int id)
        {
            return Id == id ? this : null;
        }

        public void RequestLayout()
        {
            _window?.RequestLayout();
        }

        internal virtual void AttachToWindow(Window window)
        {
            // Handlers added to the view's own observer before this point are not moved to the
            // window's observer, unlike Android, which merges them in.
            _window = window;
            ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
        }

        internal virtual void DetachFromWindow()
        {
            _window = null;
        }

        /// <summary>
        /// Measures the view in the space its parent offers: a fixed size, the whole space
        /// (MatchParent) or its content with padding (WrapContent, the default).
        /// </summary>
        internal void Measure(int width, int height)
        {
            // A gone view is skipped and keeps its last size, as on a device.
            if (Visibility == ViewStates.Gone)
                return;
            var wanted = LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // A WrapContent width takes the whole offered width here, where Android sizes the view
            // to its content; MinimumHeight is not applied either.
            MeasuredWidth = wanted.Width >= 0 ? wanted.Width : width;
            int content = MeasureContent(MeasuredWidth - PaddingLeft - PaddingRight, height - PaddingTop - PaddingBottom);
            MeasuredHeight = wanted.Height >= 0 ? wanted.Height
                : wanted.Height == ViewGroup.LayoutParams.MatchParent ? height
                : content + PaddingTop + PaddingBottom;
        }

        /// <summary>
        /// Measures the children or content and returns the height they need.
        /// </summary>
        internal virtual int MeasureContent(int width, int height)
        {
            return 0;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public class ViewAttachedToWindowEventArgs : EventArgs
        {
            public ViewAttachedToWindowEventArgs(View attachedView)
            {
                AttachedView = attachedView;
            }

            public View AttachedView { get; }
        }
    }

    public abstract class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public void AddView(View child)
        {
            AddView(child, _children.Count);
        }

        public void AddView(View child, int index)
        {
            // Android throws an IllegalStateException with this message rather than an
            // InvalidOperationException.
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            // An index of -1 fails in List.Insert here, while Android's addView takes -1 to mean
            // the end.
            _children.Insert(index, child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.AttachToWindow(AttachedWindow);
            RequestLayout();
        }

        public void RemoveView(View child)
        {
            RemoveViewAt(_children.IndexOf(child));
        }

        public void RemoveViewAt(int index)
        {
            if (index < 0 || index >= _children.Count)
                return;
            var child = _children[index];
            RequestLayout();
            _children.RemoveAt(index);
            child.Parent = null;
            if (child.IsAttachedToWindow)
                child.DetachFromWindow();
        }

        public void RemoveAllViews()
        {
            while (_children.Count > 0)
                RemoveViewAt(0);
        }

        public override View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal void MoveToFront(View child)
        {
            if (_children.Remove(child))
                _children.Add(child);
            RequestLayout();
        }

        internal override void AttachToWindow(Window window)
        {
            base.AttachToWindow(window);
            foreach (var child in _children.ToArray())
                child.AttachToWindow(window);
        }

        internal override void DetachFromWindow()
        {
            base.DetachFromWindow();
            foreach (var child in _children.ToArray())
                child.DetachFromWindow();
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
