/*
 * Builds a purchase screen: it binds a new view model, shrinks button text on tablets, drops the
 * restore button on Android, and adds bottom margin to the ad view on notched devices without the
 * full version. Each appearance notifies the view model and logs a page view.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasePage : ContentPage
    {
        PurchaseViewModel _viewModel;
        
        public PurchasePage()
        {
            InitializeComponent();

            _viewModel = new PurchaseViewModel();
            BindingContext = _viewModel;

            AddExtraPaddingForNotch();

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                buttonUnlockFullVersion.FontSize = 14;
                buttonRestorePurchase.FontSize = 14;
            }

            if (DeviceTypeHelper.IsAndroid)
            {
                // Removing the button from its parent layout hides it, but the field still refers
                // to it.
                buttonViewHolder.Children.Remove(buttonRestorePurchase);  
            }
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel?.OnPageAppearing();

            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "PurchasePage");
        }

        /// <summary>
        /// The constructor does not await this, so the margin may be set after the page first
        /// shows.
        /// </summary>
        private async void AddExtraPaddingForNotch()
        {
            var mustAddPadding = DependencyService.Get<IDeviceAndAppInformation>().HasNotch;

            if (mustAddPadding)
            {
                // The purchase check runs only on notched devices, and a purchased full version
                // cancels the padding.
                mustAddPadding = !await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased();
            }

            if (mustAddPadding)
            {
                adView.Margin = new Thickness(0, 0, 0, 20);
            }
        }
    }
}
