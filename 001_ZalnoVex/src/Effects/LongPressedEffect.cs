/*
 * Declares the long-press routing effect and its two attached properties. Xamarin.Forms resolves
 * the effect by the name given to RoutingEffect, and a platform effect can read the command and
 * parameter through GetCommand and GetCommandParameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoVex.Effects
{
    /// <summary>
    /// Runs the attached Command with its CommandParameter when the view is long pressed.
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        /// <summary>
        /// Attached, so every view that carries the effect holds its own command; the default is
        /// null.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        /// <summary>
        /// The id is the resolution group and the effect name joined by a dot, and a platform
        /// effect must be exported under these names to be found.
        /// </summary>
        public LongPressedEffect() : base("ZalnoVex.LongPressedEffect")
        {
        }

        public static ICommand GetCommand(BindableObject view)
        {
            return (ICommand)view.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject view, ICommand value)
        {
            view.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(BindableObject view)
        {
            return view.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(BindableObject view, object value)
        {
            view.SetValue(CommandParameterProperty, value);
        }
    }
}
