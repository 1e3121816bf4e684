/*
 * Renders the shared AdView control as a Google Mobile Ads smart banner on Android. On first
 * attach, one native banner is built with the element's Android ad unit id, sized to fill the
 * width and wrap its height, and sent a load request. That banner then becomes the renderer's
 * native control. The Forms element's HeightRequest is set from the screen height so the layout
 * reserves room for the banner.
 */
using Android.Gms.Ads;
using ZalnoVex.Views.Controls;
using AdView = ZalnoVex.Views.Controls.AdView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AdView), typeof(ZalnoVex.Droid.CustomRenderers.AdViewRenderer))]
namespace ZalnoVex.Droid.CustomRenderers
{
    public class AdViewRenderer : ViewRenderer<AdView, Android.Gms.Ads.AdView>
    {
        private Android.Gms.Ads.AdView _adView;
        private Android.Content.Context _context;

        public AdViewRenderer(Android.Content.Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<AdView> e)
        {
            base.OnElementChanged(e);

            // Once a control exists, later element changes leave the banner as it is.
            if (Control != null) return;

            // The return value is ignored because the method also stores the banner in _adView,
            // which the next lines read.
            CreateNativeControl(e.NewElement.AdUnitIdAndroid);

            if (_adView != null)
                SetNativeControl(_adView);

            e.NewElement.HeightRequest = GetSmartBannerDpHeight();
        }

        /// <summary>
        /// Builds the banner at most once and caches it, so later calls return the same instance
        /// without a new ad request.
        /// </summary>
        private Android.Gms.Ads.AdView CreateNativeControl(string adUnitId)
        {
            if (_adView != null)
                return _adView;
 
            _adView = new Android.Gms.Ads.AdView(_context)
            {
                AdSize = AdSize.SmartBanner,
                AdUnitId = adUnitId,
            }; 
  
            _adView.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent);
            // The request registers a fixed list of device ids through AddTestDevice before it is
            // built and loaded.
            _adView.LoadAd(new AdRequest.Builder().AddTestDevice("B3EEABB8EE11C2BE770B684D95219ECB").AddTestDevice("EEAB016582863826F26271D631063691")
                .AddTestDevice("B3B47DE56224455E3F7EB784053C526A").AddTestDevice("7E56B4E2E2345BAC7E87B968CA2675CC").AddTestDevice("2CA8DA24106E9A25CD93AE6C5C1DB5AD")
                .AddTestDevice("79924BB91B692EE186E48D37A1C108C7").AddTestDevice("BF557EFDEDFEAF6EC60EAA13363EE5E9").AddTestDevice("6771E2D4B8BFC732F22BB3040C49AA0F")
                .AddTestDevice("C3EBD94F49D80DA8346D97931C466F7B").AddTestDevice("098067D6F79B2FC49DA9A22ECD1B17A7").Build());

            return _adView;
        }

        /// <summary>
        /// Height in dp is pixel height divided by density. For example, 1920 px at density 3 gives
        /// 640 dp, which lies in the 400 to 720 band and returns 50. Up to 400 dp gives 32, and
        /// above 720 gives 90.
        /// </summary>
        int GetSmartBannerDpHeight()
        {
            // http://developer.android.com/reference/com/google/android/gms/ads/AdSize.html#SMART_BANNER

            var dpHeight = Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
            if (dpHeight <= 400)
                return 32;

            if (dpHeight > 400 && dpHeight <= 720)
                return 50;

            return 90;
        }
    }
}
