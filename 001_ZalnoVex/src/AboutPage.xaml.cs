/*
 * Binds a view model, shrinks the three buttons' font on phones, and logs a page view on each
 * appearance. Two async checks started by the constructor read purchase status: an owned full
 * version hides the limitation text and purchase button and removes the ad; otherwise notched
 * devices get margin under the ad.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoVex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();

            BindingContext = new AboutViewModel();
            // Both async void calls return at their first await, so the constructor finishes first
            // and the page can briefly show ads and limitation text.
            CheckIfFullVersionIsPurchased();
			AddExtraPaddingForNotch();

			if (Device.Idiom == TargetIdiom.Phone)
			{
				buttonOpenPurchasePage.FontSize = 14;
				buttonMoreApps.FontSize = 14;
				buttonRateApp.FontSize = 14;
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "AboutPage");
		}

		async void CheckIfFullVersionIsPurchased()
        {
            bool isPurchased = await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased();
            if (isPurchased)
			{
				labelLimitationsTitle.IsVisible = false;
				labelLimitationsText.IsVisible = false;
				buttonOpenPurchasePage.IsVisible = false;
				// Removing the view from its parent's children, rather than hiding it, takes it
				// out of the layout.
				rootLayout.Children.Remove(adView);
			}
        }

		async void AddExtraPaddingForNotch()
		{
			if (DependencyService.Get<IDeviceAndAppInformation>().HasNotch &&
				!await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
			{
				adView.Margin = new Thickness(0, 0, 0, 20);
			}
		}
    }
}
