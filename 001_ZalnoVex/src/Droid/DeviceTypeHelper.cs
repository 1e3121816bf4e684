using System;
using Android.Util;

namespace ZalnoVex.Droid
{
    public class DeviceTypeHelper
    {
        /// <summary>
        /// Classifies by physical diagonal, with Density*160 as pixels per inch. For example,
        /// 1080x1920 at density 3 (480 dpi) is 2.25x4 inches, about a 4.6 inch diagonal, so Phone.
        /// </summary>
        public static DeviceType GetDeviceType()
        {
            //get display metrics object
            DisplayMetrics displayMetrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            //get the display density - we need this so that our
            //density independent pixel coordinates will be converted to real pixel coordinates
            double density = displayMetrics.Density * 160;
            //convert pixels per inch to inches - this will be close
            //to accurate but might have a little rounding error
            var x = Math.Pow(displayMetrics.WidthPixels / density, 2);
            var y = Math.Pow(displayMetrics.HeightPixels / density, 2);
            //get the actual screen size in inches
            double screenInches = Math.Sqrt(x + y);

            // Diagonals of 6.5 inches or more count as tablets.
            if (screenInches < 6.5)
            {
                return DeviceType.Phone;
            }
            else
            {
                return DeviceType.Tablet;
            }
        }
    }
}
