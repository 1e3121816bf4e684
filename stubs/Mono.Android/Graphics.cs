// Stand-in for Android's graphics: colours, paints, the drawables that views use as backgrounds,
// colour state lists, and ObjectAnimator, which sets its end value at once since nothing is drawn.
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public static Color Black => new Color(0, 0, 0, 255);

        public byte A => (byte)(_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public int ToArgb()
        {
            return _argb;
        }

        public static implicit operator int(Color color)
        {
            return color._argb;
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }
}

namespace Android.Graphics.Drawables
{
    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1
    }

    public abstract class Drawable : Java.Lang.Object
    {
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        private int _strokeWidth;
        private int _strokeColor;

        public ShapeType Shape { get; private set; }

        public ColorStateList Color { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape)
        {
            Shape = shape;
        }

        public void SetColor(int argb)
        {
            Color = new ColorStateList(new[] { new int[0] }, new[] { argb });
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }

        public void SetStroke(int width, Color color)
        {
            _strokeWidth = width;
            _strokeColor = color;
        }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape)
        {
            Shape = shape;
        }

        public Shapes.Shape Shape { get; }

        public Paint Paint { get; } = new Paint();

        public int IntrinsicWidth { get; private set; }

        public int IntrinsicHeight { get; private set; }

        public void SetIntrinsicWidth(int width)
        {
            IntrinsicWidth = width;
        }

        public void SetIntrinsicHeight(int height)
        {
            IntrinsicHeight = height;
        }
    }

    /// <summary>
    /// Drawables by state set; the first set that a view's state matches is drawn.
    /// </summary>
    public class StateListDrawable : Drawable
    {
        private readonly List<(int[] States, Drawable Drawable)> _states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable)
        {
            // The pair is only stored. Nothing here reads a view's state to choose the drawable
            // that is drawn.
            _states.Add((stateSet, drawable));
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// Colours by state set. In a set, a positive attribute must be in the view's state and a
    /// negative one must not.
    /// </summary>
    public class ColorStateList : Java.Lang.Object
    {
        private readonly int[][] _states;
        private readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            _states = states;
            _colors = colors;
        }

        /// <summary>
        /// The colour of the set that matches any state, else the first colour.
        /// </summary>
        public int DefaultColor
        {
            get
            {
                for (int i = 0; i < _states.Length; i++)
                {
                    if (_states[i].Length == 0)
                        return _colors[i];
                }
                return _colors.Length > 0 ? _colors[0] : 0;
            }
        }

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (int i = 0; i < _states.Length; i++)
            {
                bool matches = true;
                foreach (var state in _states[i])
                {
                    bool has = System.Array.IndexOf(stateSet, System.Math.Abs(state)) >= 0;
                    if (has != state > 0)
                        matches = false;
                }
                if (matches)
                    return _colors[i];
            }
            return defaultColor;
        }
    }
}

namespace Android.Animation
{
    /// <summary>
    /// Animates a property of a view to its last value. Nothing is drawn here, so the property takes
    /// that value when the animation starts.
    /// </summary>
    public class ObjectAnimator : Java.Lang.Object
    {
        private Java.Lang.Object _target;
        private string _propertyName;
        private float[] _values;

        public long Duration { get; private set; } = 300;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator { _target = target, _propertyName = propertyName, _values = values };
        }

        public ObjectAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public void Start()
        {
            var name = char.ToUpperInvariant(_propertyName[0]) + _propertyName.Substring(1);
            // The name is capitalised to find a C# property, which is set by reflection to the
            // boxed float. A target without such a float property throws here, where Android only
            // logs that the setter was not found.
            _target.GetType().GetProperty(name).SetValue(_target, _values[_values.Length - 1]);
        }
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 16908290;
        }

        public sealed class Attribute
        {
            public const int StateFocused = 16842908;
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
        }
    }
}
