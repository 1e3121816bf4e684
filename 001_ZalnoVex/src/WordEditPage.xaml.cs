/*
 * Edits a word within a subject by handing both to a view model, refocuses the original-word entry
 * whenever the view model's static focus event fires while the page is visible, and removes the ad
 * view once a purchase check confirms the full version.
 */
namespace ZalnoVex
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System;
    using ZalnoVex.Views.Controls;
    
    
    public partial class WordEditPage : ContentPage
    {
        public WordEditPage(Word existingWord, int subjectId)
        {
            this.InitializeComponent();
            this.BindingContext = new WordEditViewModel(existingWord, subjectId);

            // This call is not awaited, so the constructor returns first and the ad stays visible
            // until the check completes.
            this.CheckIfFullVersionIsPurchased();
            
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                buttonSaveAndNext.FontSize = 14;
                buttonSaveAndClose.FontSize = 14;
            }
        }
            
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The event is static, so OnDisappearing must detach this handler, or the view model
            // keeps the page alive and focuses it while hidden.
            WordEditViewModel.SetEntryFocus += this.OnSetEntryFocus;
            this.viewCellOriginalWord.Focus();
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "WordEditPage");
        }
        
        protected override void OnDisappearing()
        {
	        WordEditViewModel.SetEntryFocus -= this.OnSetEntryFocus;
	        base.OnDisappearing();
        }
            
        private void OnSetEntryFocus(object sender, EventArgs e)
        {
	        this.viewCellOriginalWord.Focus();
        }
            
        private async void CheckIfFullVersionIsPurchased()
        {
	        var isFullVersionPurchased = await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased();
	        if(isFullVersionPurchased)
	        {
		        this.rootLayout.Children.Remove(this.adView);
	        }
        }
    }
}
