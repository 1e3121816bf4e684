/*
 * Keeps app-wide colors in static fields behind settable properties, so a value set anywhere is
 * what every later read returns. Also turns image file names into image sources. The color fields
 * are set from hex strings once, before the class is first used.
 */
using Xamarin.Forms;

namespace ZalnoVex
{
    public static class GlobalResources
    {
        static Color _grayColor = Color.FromHex("#aeaeae");
        /// <summary>
        /// No change notification is raised, so views that have already read a color keep the old
        /// value.
        /// </summary>
        public static Color GrayColor
        {
            get
            {
                return _grayColor;
            }
            set
            {
                _grayColor = value;
            }
        }
        static Color _lightBlueColor = Color.FromHex("#3f3f3f");
        public static Color LightBlueColor
        {
            get
            {
                return _lightBlueColor;
            }
            set
            {
                _lightBlueColor = value;
            }
        }

        static Color _yellowAccentColor = Color.FromHex("#f09d27");
        public static Color YellowAccentColor
        {
            get
            {
                return _yellowAccentColor;
            }
            set
            {
                _yellowAccentColor = value;
            }
        }

        static Color _lightGrayColor = Color.FromHex("#eaeaea");
        public static Color LightGrayColor
        {
            get
            {
                return _lightGrayColor;
            }
            set
            {
                _lightGrayColor = value;
            }
        }

    }

    public static class ImageSourceHelper
    {
        public static ImageSource GetSource(string pName)
        {
            // A null, empty or whitespace-only name gives null instead of a file source; for
            // example, " " gives null.
            return string.IsNullOrWhiteSpace(pName) ? null : ImageSource.FromFile(pName);
        }
    }
}
