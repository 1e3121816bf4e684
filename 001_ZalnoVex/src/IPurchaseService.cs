using System;
using System.Threading.Tasks;

namespace ZalnoVex
{
    /// <summary>
    /// The store's in-app purchase of the full version. Its answers come back through the events.
    /// </summary>
    public interface IPurchaseService
    {
        event EventHandler<PriceReceivedEventArgs> PriceReceived;
        event EventHandler<PurchaseFinishedEventArgs> PurchaseFinished;

        void RequestPrice();
        void PurchaseFullVersion();
        Task<PurchasedBeforeState> IsFullVersionPurchasedBefore();
    }
}
