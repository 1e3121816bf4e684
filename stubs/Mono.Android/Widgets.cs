// Stand-in for Android's widgets (layouts, text views, edit texts, image and search views, measured by
// the stand-in layout pass) and for the AndroidX activity and fragment classes that the app uses.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    [Flags]
    public enum ShowDividers
    {
        None = 0,
        Beginning = 1,
        Middle = 2,
        End = 4
    }

    /// <summary>
    /// Stacks its children on top of each other; as tall as its tallest child.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        internal override int MeasureContent(int width, int height)
        {
            int tallest = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                child.Measure(width, height);
                tallest = Math.Max(tallest, child.MeasuredHeight);
            }
            return tallest;
        }
    }

    public class LinearLayout : ViewGroup
    {
        private Orientation _orientation;
        private Drawable _divider;

        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                RequestLayout();
            }
        }

        public ShowDividers ShowDividers { get; set; }

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }

        public void SetDividerDrawable(Drawable divider)
        {
            _divider = divider;
            RequestLayout();
        }

        /// <summary>
        /// Vertical: the children's heights added, with the divider between them when shown.
        /// Horizontal: the tallest child.
        /// </summary>
        internal override int MeasureContent(int width, int height)
        {
            int total = 0, shown = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                child.Measure(width, height);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                if (Orientation == Orientation.Horizontal)
                {
                    total = Math.Max(total, child.MeasuredHeight);
                    continue;
                }
                // Only a ShapeDrawable divider between shown children counts, and the weights and
                // the Beginning and End flags are ignored; Android uses any drawable's intrinsic
                // height, adds the Beginning and End dividers and shares spare space by weight.
                if (shown++ > 0 && ShowDividers.HasFlag(ShowDividers.Middle) && _divider is ShapeDrawable shape)
                    total += shape.IntrinsicHeight;
                total += child.MeasuredHeight;
            }
            return total;
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }
        }
    }

    public class TextView : View
    {
        private static readonly int[] _enabledState = { Android.Resource.Attribute.StateEnabled };
        private string _text = string.Empty;
        private float _textSizeInPixels;

        public TextView(Context context) : base(context)
        {
            SetTextSize(ComplexUnitType.Sp, 14);
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value ?? string.Empty;
                RequestLayout();
            }
        }

        /// <summary>
        /// Set in scaled pixels (sp), read in pixels, as on a device.
        /// </summary>
        public float TextSize
        {
            get => _textSizeInPixels;
            set => SetTextSize(ComplexUnitType.Sp, value);
        }

        public int CurrentTextColor { get; private set; } = Graphics.Color.Black.ToArgb();

        public int MaxWidth { get; private set; } = int.MaxValue;

        public Graphics.Typeface Typeface { get; private set; }

        /// <summary>
        /// Android's TextView starts with top and start gravity; here it is start only.
        /// </summary>
        public GravityFlags Gravity { get; set; } = GravityFlags.Start;

        public Text.InputTypes InputType { get; set; }

        /// <summary>
        /// The style is ignored here, while Android applies it, for example as bold or italic.
        /// </summary>
        public void SetTypeface(Graphics.Typeface tf, Graphics.TypefaceStyle style)
        {
            Typeface = tf;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            _textSizeInPixels = TypedValue.ApplyDimension(unit, size, (Context?.Resources ?? Device.Resources).DisplayMetrics);
            RequestLayout();
        }

        public void SetTextColor(Graphics.Color color)
        {
            CurrentTextColor = color.ToArgb();
        }

        /// <summary>
        /// An enabled view takes the colour of the first state set that its state matches.
        /// </summary>
        public void SetTextColor(ColorStateList colors)
        {
            CurrentTextColor = colors.GetColorForState(_enabledState, colors.DefaultColor);
        }

        public void SetMaxWidth(int maxPixels)
        {
            MaxWidth = maxPixels;
        }

        /// <summary>
        /// One line per line of text, each 1.2 times the text size.
        /// </summary>
        internal override int MeasureContent(int width, int height)
        {
            // Lines break only at newlines and MaxWidth is not used; Android also wraps at the
            // width and takes the line height from the font.
            int lines = _text.Split('\n').Length;
            return (int)Math.Ceiling(lines * _textSizeInPixels * 1.2f);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }
}

namespace Android.Widget
{
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public int SelectionStart { get; private set; }

        public void SetSelection(int index)
        {
            if (index < 0 || index > Text.Length)
                throw new IndexOutOfRangeException("setSelection " + index + " out of bounds");
            SelectionStart = index;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Graphics.Color? ColorFilter { get; private set; }

        /// <summary>
        /// The mode is ignored here; Android blends the colour in by it.
        /// </summary>
        public void SetColorFilter(Graphics.Color color, Graphics.PorterDuff.Mode mode)
        {
            ColorFilter = color;
        }
    }

    /// <summary>
    /// A search field built as on Android: the magnifier icon, then the plate holding the query text,
    /// each with its framework id.
    /// </summary>
    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
            // Only these three framework views exist here; Android's SearchView holds more, such
            // as the close button.
            AddView(new ImageView(context) { Id = Content.Res.Resources.FrameworkIds["android:id/search_mag_icon"] });
            var plate = new LinearLayout(context) { Id = Content.Res.Resources.FrameworkIds["android:id/search_plate"] };
            plate.AddView(new EditText(context) { Id = Content.Res.Resources.FrameworkIds["android:id/search_src_text"] });
            AddView(plate);
        }

        public void SetInputType(Text.InputTypes type)
        {
            ((EditText)FindViewById(Content.Res.Resources.FrameworkIds["android:id/search_src_text"])).InputType = type;
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextFlagCapSentences = 16384
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentManager : Java.Lang.Object
    {
    }

    /// <summary>
    /// A change of the shown fragment, with the animations that play for it and for its reversal.
    /// </summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        public int[] CustomAnimations { get; private set; }

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit)
        {
            CustomAnimations = new[] { enter, exit, popEnter, popExit };
            return this;
        }
    }
}
