/*
 * Provides a LinearLayout that puts a transparent gap between its children and draws a colored,
 * rounded background, with all sizes given in density-independent units. Every constructor runs
 * Initialize, which installs one GradientDrawable as the view background and then calls the
 * virtual ApplyStyle, so a subclass can replace the defaults. Each size property stores the dp
 * value it was given and a pixel conversion, then pushes the pixels into the Android view. Padding
 * goes through SetPadding, spacing through a divider built in UpdateSpacing, and color and radius
 * onto the shared background drawable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using DrawingColor = System.Drawing.Color;
using AndroidColor = Android.Graphics.Color;
using View = Android.Views.View;

namespace Plugin.Snackbar
{
    public class Container : LinearLayout, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised with the property's name by NotifyPropertyChanged; only the BackgroundColor and
        /// CornerRadius setters fire it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Fields
        private DrawingColor _backgroundColor;
        private ViewOrientation _viewOrientation;
        /// <summary>
        /// Each dp property keeps the float it was given next to its truncated pixel value, e.g. 20
        /// dp at density 2.75 gives 55 px, and 3 dp at density 1.5 gives 4.5, cut to 4.
        /// </summary>
        private int _spacingInPixels;
        private float _spacing;
        private int _paddingInPixels;
        private float _padding;
        private int _paddingTopInPixels;
        private float _paddingTop;
        private int _paddingRightInPixels;
        private float _paddingRight;
        private int _paddingLeftInPixels;
        private float _paddingLeft;
        private int _paddingBottomInPixels;
        private float _paddingBottom;
        private int _cornerRadiusInPixels;
        private float _cornerRadius;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the background view.
        /// </summary>
        /// <value>The background view.</value>
        public GradientDrawable BackgroundView { get; private set; }
        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        public virtual DrawingColor BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;

                // BackgroundView is created in Initialize before ApplyStyle runs, so colors set
                // from ApplyStyle already reach the drawable.
                if (BackgroundView != null)
                {
                    // Repacks the System.Drawing channels into an Android Color, whose int cast is
                    // the packed ARGB value SetColor expects, e.g. A=128, R=255, G=0, B=0 gives
                    // 0x80FF0000.
                    BackgroundView.SetColor((int)new AndroidColor(
                        _backgroundColor.R,
                        _backgroundColor.G,
                        _backgroundColor.B,
                        _backgroundColor.A));
                }

                // CallerMemberName supplies "BackgroundColor" as the name.
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Gets or sets the view orientation.
        /// </summary>
        /// <value>The view orientation.</value>
        public ViewOrientation ViewOrientation
        {
            get
            {
                return _viewOrientation;
            }
            set
            {
                _viewOrientation = value;

                // The LinearLayout orientation is only changed when it differs, so assigning the
                // same value again does not rebuild the divider; any value other than Horizontal
                // means vertical stacking.
                if (_viewOrientation == ViewOrientation.Horizontal)
                {
                    if (Orientation != Orientation.Horizontal)
                    {
                        Orientation = Orientation.Horizontal;
                        // The divider's thickness lies along the stacking axis, so it has to be
                        // rebuilt after the axis flips.
                        UpdateSpacing();
                    }
                }
                else
                {
                    if (Orientation != Orientation.Vertical)
                    {
                        Orientation = Orientation.Vertical;
                        UpdateSpacing();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the spacing.
        /// </summary>
        /// <value>The spacing.</value>
        public float Spacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                _spacing = value;
                // UpdateSpacing reads this pixel field, not the dp value; the divider is rebuilt
                // on every assignment, even an unchanged one.
                _spacingInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                UpdateSpacing();
            }
        }
        /// <summary>
        /// Gets or sets the padding.
        /// </summary>
        /// <value>The padding.</value>
        public float Padding
        {
            get
            {
                return _padding;
            }
            set
            {
                _padding = value;
                _paddingInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                // Sets all four sides at once but leaves the per-side dp fields as they were, so
                // PaddingTop and the other side getters keep returning whatever was last assigned
                // to them.
                SetPadding(_paddingInPixels, _paddingInPixels, _paddingInPixels, _paddingInPixels);
            }
        }
        /// <summary>
        /// Gets or sets the padding top.
        /// </summary>
        /// <value>The padding top.</value>
        public float PaddingTop
        {
            get
            {
                return _paddingTop;
            }
            set
            {
                _paddingTop = value;
                _paddingTopInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                // base.PaddingLeft and the others read the pixel padding the view has now (this
                // class hides them with dp properties), so the other three sides are kept and only
                // the top changes; the other side setters follow the same pattern.
                SetPadding(base.PaddingLeft, _paddingTopInPixels, base.PaddingRight, base.PaddingBottom);
            }
        }
        /// <summary>
        /// Gets or sets the padding right.
        /// </summary>
        /// <value>The padding right.</value>
        public float PaddingRight
        {
            get
            {
                return _paddingRight;
            }
            set
            {
                _paddingRight = value;
                _paddingRightInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                SetPadding(base.PaddingLeft, base.PaddingTop, _paddingRightInPixels, base.PaddingBottom);
            }
        }
        /// <summary>
        /// Gets or sets the padding left.
        /// </summary>
        /// <value>The padding left.</value>
        public float PaddingLeft
        {
            get
            {
                return _paddingLeft;
            }
            set
            {
                _paddingLeft = value;
                _paddingLeftInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                SetPadding(_paddingLeftInPixels, base.PaddingTop, base.PaddingRight, base.PaddingBottom);
            }
        }
        /// <summary>
        /// Gets or sets the padding bottom.
        /// </summary>
        /// <value>The padding bottom.</value>
        public float PaddingBottom
        {
            get
            {
                return _paddingBottom;
            }
            set
            {
                _paddingBottom = value;
                _paddingBottomInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                SetPadding(base.PaddingLeft, base.PaddingTop, base.PaddingRight, _paddingBottomInPixels);
            }
        }
        /// <summary>
        /// Gets or sets the corner radius.
        /// </summary>
        /// <value>The corner radius.</value>
        public virtual float CornerRadius
        {
            get
            {
                return _cornerRadius;
            }
            set
            {
                _cornerRadius = value;
                _cornerRadiusInPixels = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, value, Context.Resources.DisplayMetrics);

                if (BackgroundView != null)
                {
                    // SetCornerRadius gets the truncated pixel value, so a radius of 6 dp at
                    // density 1.5 gives 9 px.
                    BackgroundView.SetCornerRadius(_cornerRadiusInPixels);
                }

                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Constructors
        public Container(Context context) : base(context)
        {
            Initialize();
        }
        /// <summary>
        /// Used by the Xamarin runtime when it wraps an existing Java peer; it still runs
        /// Initialize.
        /// </summary>
        public Container(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }
        public Container(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
        }
        public Container(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
        }
        #endregion

        #region Methods
        public virtual void ApplyStyle()
        {
            // Each setter converts and applies at once, so the base style ends with 20 dp spacing
            // and 20 dp on every padding side.
            Spacing = 20;

            PaddingTop = 20;
            PaddingRight = 20;
            PaddingBottom = 20;
            PaddingLeft = 20;

            // LinearLayout starts out horizontal, so on the first run this flips the axis and
            // rebuilds the divider for vertical stacking after Spacing has set its size.
            ViewOrientation = ViewOrientation.Vertical;

            //Default to transparent
            BackgroundColor = DrawingColor.FromArgb(0, 0, 0, 0);
        }
        /// <summary>
        /// Notifies of property changed
        /// </summary>
        /// <param name="propertyName">Property name.</param>
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private void Initialize()
        {
            // The null check keeps a single drawable, so the color and radius setters work on the
            // one that was installed as Background.
            if (BackgroundView == null)
            {
                BackgroundView = new GradientDrawable();
                // Transparent packs to the ARGB value 0.
                BackgroundView.SetColor(DrawingColor.Transparent.ToArgb());

                // Because this drawable is the view's Background, later SetColor and
                // SetCornerRadius calls on BackgroundView change what is drawn.
                Background = BackgroundView;
            }

            // ApplyStyle is virtual, so a subclass override runs here, inside the base
            // constructor, before the subclass constructor body.
            ApplyStyle();
        }
        /// <summary>
        /// Updates the spacing.
        /// </summary>
        private void UpdateSpacing()
        {
            ShapeDrawable spaceDrawable = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape());

            if (ViewOrientation == ViewOrientation.Horizontal)
            {
                // The gap is a transparent divider that is _spacingInPixels thick along the
                // stacking axis and as wide as the view's current Width or Height across it; these
                // are 0 before the first layout pass.
                spaceDrawable.SetIntrinsicHeight(Height);
                spaceDrawable.SetIntrinsicWidth(_spacingInPixels);
            }
            else
            {
                spaceDrawable.SetIntrinsicHeight(_spacingInPixels);
                spaceDrawable.SetIntrinsicWidth(Width);
            }

            spaceDrawable.Paint.Color = new AndroidColor(0, 0, 0, 0);

            SetDividerDrawable(spaceDrawable);

            // Middle draws the divider only between children, so there is no gap before the first
            // or after the last child, and a single child shows none.
            ShowDividers = Android.Widget.ShowDividers.Middle;
        }
        #endregion
    }
}
