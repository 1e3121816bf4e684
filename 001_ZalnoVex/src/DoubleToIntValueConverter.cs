/*
 * Turns a double into the text of its rounded whole number, and turns text back into a double.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Shows a slider's value as the nearest whole number.
    /// </summary>
    public class DoubleToIntValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Math.Round uses banker's rounding by default, so 2.5 shows as "2" and 3.5 shows as
            // "4".
            return ((int)Math.Round((double)value)).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parses with the current thread culture, not with the culture argument.
            return System.Convert.ToDouble(value);
        }
    }
}
