using System;
using System.Globalization;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Writes a date the Dutch way, e.g. "5 maart 2024". One-way only.
    /// </summary>
    public class DateToNLStringFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((DateTime)value).ToString("d MMMM yyyy", new CultureInfo("nl-NL"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
