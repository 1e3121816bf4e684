/*
 * Drives the purchase page through the platform IPurchaseService. OnPageAppearing starts a price
 * request, and the page shows a loading state until OnPriceReceived fills in the button text. The
 * unlock command starts a purchase whose outcome arrives later in OnPurchaseFinished. Both service
 * events are subscribed in the constructor and removed when ClosePageCommand closes the modal
 * page.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Buys or restores the full version through the store; a purchase that succeeds is remembered
    /// by the purchase detection service.
    /// </summary>
    public class PurchaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved once for each view model from DependencyService; the handlers subscribed below
        /// belong to this instance.
        /// </summary>
        readonly IPurchaseService _purchaseService = DependencyService.Get<IPurchaseService>();
        string _unlockButtonText = "Unlock full version";
        bool _isLoading;

        public PurchaseViewModel()
        {
            _purchaseService.PriceReceived += OnPriceReceived;
            _purchaseService.PurchaseFinished += OnPurchaseFinished;
        }

        public string InfoText => "The full version shows no ads. Unlock it once and the ads are gone on every page.";

        public string UnlockButtonText
        {
            get => _unlockButtonText;
            set
            {
                _unlockButtonText = value;
                RaisePropertyChanged(nameof(UnlockButtonText));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// This only starts the purchase, and IsLoading stays true until PurchaseFinished arrives.
        /// </summary>
        public ICommand UnlockFullVersionCommand => new Command(() =>
        {
            IsLoading = true;
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPurchase, "UnlockFullVersion");
            _purchaseService.PurchaseFullVersion();
        });

        public ICommand RestorePurchaseCommand => new Command(RestorePurchase);

        public ICommand ClosePageCommand => new Command(async () =>
        {
            // Unsubscribing before closing stops a later price or purchase answer from reaching
            // this view model.
            _purchaseService.PriceReceived -= OnPriceReceived;
            _purchaseService.PurchaseFinished -= OnPurchaseFinished;
            await DependencyService.Get<NavigationService>().CloseModalPage();
        });

        public void OnPageAppearing()
        {
            IsLoading = true;
            _purchaseService.RequestPrice();
        }

        void OnPriceReceived(object sender, PriceReceivedEventArgs e)
        {
            IsLoading = false;
            UnlockButtonText = "Unlock full version for " + e.LocalizedPrice;
        }

        async void OnPurchaseFinished(object sender, PurchaseFinishedEventArgs e)
        {
            IsLoading = false;
            var messages = DependencyService.Get<MessageVisualizerService>();

            // On failure only the message is shown, and nothing is recorded.
            if (!e.Succeeded)
            {
                await messages.ShowMessage("Purchase failed", "The purchase did not succeed, so the ads stay.", "OK", null);
                return;
            }

            // The purchase is recorded before the thank-you message is shown.
            await DependencyService.Get<IPurchaseDetectionService>().SetFullVersionsIsPurchased();
            await messages.ShowMessage("Thank you", "The full version is unlocked and the ads are gone.", "OK", null);
        }

        async void RestorePurchase()
        {
            IsLoading = true;
            // IsLoading covers only the store query and is cleared before any message, so the
            // loading state is gone when the alert shows.
            var state = await _purchaseService.IsFullVersionPurchasedBefore();
            IsLoading = false;
            var messages = DependencyService.Get<MessageVisualizerService>();

            switch (state)
            {
                case PurchasedBeforeState.True:
                    await DependencyService.Get<IPurchaseDetectionService>().SetFullVersionsIsPurchased();
                    await messages.ShowMessage("Purchase restored", "Your purchase of the full version was found and the ads are gone.", "OK", null);
                    break;
                case PurchasedBeforeState.False:
                    await messages.ShowMessage("No purchase found", "No earlier purchase of the full version was found.", "OK", null);
                    break;
                // Any state other than True or False shows the retry message.
                default:
                    await messages.ShowMessage("Restore failed", "The store could not be asked. Please try again later.", "OK", null);
                    break;
            }
        }
    }
}
