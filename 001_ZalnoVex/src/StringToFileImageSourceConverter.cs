/*
 * Turns a file path string from a binding into an image source loaded from that file, or null when
 * the string is null or empty; converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoVex
{
    public class StringToFileImageSourceConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var s = (string)value;
            if (!string.IsNullOrEmpty(s))
            {
                return ImageSource.FromFile(s);
            }
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
