/*
 * A typing-practice page that builds a view model from the word list and language codes, binds to
 * it, and keeps the answer entry focused. Pressing Done on the keyboard runs the view model's try
 * command. An ad view is removed when the full version is purchased; otherwise it gets bottom
 * padding on notched devices.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalnoVex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TypingPage : ContentPage
    {
        private TypingViewModel _viewModel;

        public TypingPage(List<Word> words, string fromLanguageISOCode, string toLanguageISOCode)
        {
            InitializeComponent();

            // The view model calls WordChanged back on each new word, so focus returns to the
            // answer entry.
            _viewModel = new TypingViewModel(words, fromLanguageISOCode, toLanguageISOCode, WordChanged);
            BindingContext = _viewModel;

            // Both calls are async void, so the constructor returns before either purchase check
            // finishes.
            CheckIfFullVersionIsPurchased();
            AddExtraPaddingForNotch();

            if (Device.Idiom == TargetIdiom.Phone)
            {
                buttonTry.FontSize = 14;
            }
            
            entryViewAnswer.DisableSuggestions();
            entryViewAnswer.Entry.ReturnType = ReturnType.Done;
        }

        private Task WordChanged()
        {
            entryViewAnswer.Focus();
            return Task.CompletedTask;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            entryViewAnswer.Focus();
            // The handler is added here and removed in OnDisappearing, so it is attached only once
            // even when the page reappears.
            entryViewAnswer.Entry.Completed += OnEntryCompleted;
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, nameof(TypingPage));
        }

        protected override void OnDisappearing()
        {
            entryViewAnswer.Entry.Completed -= OnEntryCompleted;
            base.OnDisappearing();
        }

        // Hide the ad view if we already bought the full version
        private async void CheckIfFullVersionIsPurchased()
        {
            if (await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
            {
                rootLayout.Children.Remove(adView);
            }
        }

        // Add extra padding below the ad view on devices with a notch
        private async void AddExtraPaddingForNotch()
        {
            var mustAddPadding = DependencyService.Get<IDeviceAndAppInformation>()
                .HasNotch;
            if (mustAddPadding)
            {
                // Padding only matters while the ad is shown, so purchase is checked only when a
                // notch exists.
                mustAddPadding = !await DependencyService.Get<IPurchaseDetectionService>()
                    .IsFullVersionPurchased();
            }

            if (mustAddPadding)
            {
                adView.Margin = new Thickness(0, 0, 0, 20);
            }
        }

        private void OnEntryCompleted(object sender, EventArgs e)
        {
            // Done on the keyboard acts like pressing the try button.
            _viewModel?.TryCommand?.Execute(null);
        }
    }
}
