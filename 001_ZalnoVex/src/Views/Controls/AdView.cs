using Xamarin.Forms;

namespace ZalnoVex.Views.Controls
{
    /// <summary>
    /// A banner ad slot; each platform's renderer loads the ad of its own unit id.
    /// </summary>
    public class AdView : View
    {
        public string AdUnitIdAndroid { get; set; }

        public string AdUnitIdIos { get; set; }
    }
}
