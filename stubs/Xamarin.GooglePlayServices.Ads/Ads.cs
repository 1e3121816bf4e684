// Stand-in for Google Mobile Ads: an AdView takes its size, unit id and request but loads no ad, so it
// shows as an empty ad slot.
using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Android.Gms.Ads
{
    public sealed class AdSize : Java.Lang.Object
    {
        private AdSize(string name)
        {
            Name = name;
        }

        public static AdSize SmartBanner { get; } = new AdSize("SMART_BANNER");

        public string Name { get; }
    }

    public sealed class AdRequest : Java.Lang.Object
    {
        private AdRequest(IReadOnlyList<string> testDevices)
        {
            TestDevices = testDevices;
        }

        public IReadOnlyList<string> TestDevices { get; }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly List<string> _testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                _testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(_testDevices);
            }
        }
    }

    public class AdView : FrameLayout
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        /// <summary>
        /// The request that was made; no ad comes back.
        /// </summary>
        public AdRequest Request { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Request = request;
        }
    }
}
