// Stand-in for the Play Store's billing. It answers as a store where the user has not paid: the price
// comes from its own catalogue, a purchase does not succeed, and nothing was purchased before.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalnoVex;

[assembly: Xamarin.Forms.Dependency(typeof(Android.BillingClient.Api.PlayStoreBilling))]

namespace Android.BillingClient.Api
{
    public class PlayStoreBilling : IPurchaseService
    {
        private static readonly Dictionary<string, string> _catalogue = new Dictionary<string, string>
        {
            ["full_version"] = "€ 2,99"
        };

        public event EventHandler<PriceReceivedEventArgs> PriceReceived;

        public event EventHandler<PurchaseFinishedEventArgs> PurchaseFinished;

        /// <summary>
        /// The store answers after the call has returned, as a store does.
        /// </summary>
        public async void RequestPrice()
        {
            await Task.Yield();
            PriceReceived?.Invoke(this, new PriceReceivedEventArgs { LocalizedPrice = _catalogue["full_version"] });
        }

        public async void PurchaseFullVersion()
        {
            await Task.Yield();
            PurchaseFinished?.Invoke(this, new PurchaseFinishedEventArgs { Succeeded = false });
        }

        public Task<PurchasedBeforeState> IsFullVersionPurchasedBefore()
        {
            return Task.FromResult(PurchasedBeforeState.False);
        }
    }
}
