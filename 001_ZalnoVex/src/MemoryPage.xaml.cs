/*
 * Hosts a memory game over a list of words passed to the constructor, with an ad banner and a
 * rating prompt around it. The constructor starts two unawaited async checks that remove the ad
 * view for full-version buyers and add bottom padding on notched devices. The first appearance
 * hands the words to the game grid, or leaves the page with an error snackbar when there are none.
 * When the grid reports completion, the page pops itself, shows the scores in a snackbar and may
 * ask for a rating.
 */
using System.Collections.Generic;
using Plugin.Snackbar;
using Plugin.Snackbar.Service;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalnoVex.Helpers;
using ZalnoVex.ViewModels;
using SnackbarDuration = Plugin.Snackbar.Service.SnackbarDuration;

namespace ZalnoVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemoryPage : ContentPage
    {
        private List<Word> _words;
        /// <summary>
        /// Set after the words are handed to the grid, so later appearances of this page do not
        /// restart a game in progress.
        /// </summary>
        private bool _memoryStarted;

        public MemoryPage(List<Word> words)
        {
            InitializeComponent();

            BindingContext = new MemoryViewModel();

            CheckIfFullVersionIsPurchased();
            AddExtraPaddingForNotch();

            _words = words;
            // The grid calls this back with its totals once the game ends.
            gameGridClassic.MemoryFinished = OnMemoryFinished; 
        }

        private async void CheckIfFullVersionIsPurchased()
        {
            if(await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
            {
                rootLayout.Children.Remove(adView);
            }
        }

        /// <summary>
        /// The 20-unit bottom margin goes on the ad view while it stays in the layout, and on the
        /// game grid once the ad is removed.
        /// </summary>
        private async void AddExtraPaddingForNotch()
        {
            if (DependencyService.Get<IDeviceAndAppInformation>().HasNotch)
            {
                if(await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
                {
                    gameGridClassic.Margin = new Thickness(0, 0, 0, 20);
                }
                else
                {
                    adView.Margin = new Thickness(0, 0, 0, 20);
                }
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (_words?.Count != 0)
            {
                if (_memoryStarted)
                {
                    // Returning here also skips the page-view tracking below, so it is logged only
                    // on the first appearance or on the error path.
                    return;
                }

                gameGridClassic.SetData(_words);
                _memoryStarted = true;
            }
            else
            {
                await DependencyService.Get<NavigationService>().PopCurrentPage(true);
                await Task.Delay(200); // otherwise the toast is not showing
                await SnackbarService.ShowSnackbar("Something went wrong", Color.Red, Color.White, Plugin.Snackbar.SnackbarPosition.Top);
            }

            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "MemoryPage");
        }

        /// <summary>
        /// The tuple carries the word count, attempts and wrong answers shown in the result
        /// snackbar.
        /// </summary>
        private async void OnMemoryFinished((int totalCount, int attempts, int wrongAnswers) obj)
        {
            await DependencyService.Get<NavigationService>().PopCurrentPage(true);
            await Task.Delay(200); // otherwise the toast is not showing
            await SnackbarService.ShowSnackbarWithAction($"Finished\n\nNumber of words: {obj.totalCount} \nAttempts: {obj.attempts} \nWrong answers: {obj.wrongAnswers}", 
                "Close", null, AppConfigConstants.AppTheme.ColorBaseColor1, Color.White, Plugin.Snackbar.SnackbarPosition.Top, SnackbarDuration.Long);

            ShowRatingPopup();
        }

        private async void ShowRatingPopup()
        {
            if (!RatingHelper.ShouldShowRatingDialog)
            {
                return;
            }

            // On iOS 10.3 or higher the native rating request runs with no dialog of our own;
            // every branch then calls UserDoesNotWantToRateForNow, whether or not a rating was
            // requested.
            if (DependencyService.Get<IDeviceAndAppInformation>().IsIos10point3OrHigher)
            {
                DependencyService.Get<IOpenNativeWebBrowser>().RequestAppRating();
                RatingHelper.UserDoesNotWantToRateForNow();
            }
            else
            {
                if (await DependencyService.Get<MessageVisualizerService>().ShowMessage("Rate app", "Would you mind taking a moment to rate this app? It won't take more than one minute. Thank you very much!", "Rate", "I don't want to rate"))
                {
                    DependencyService.Get<IOpenNativeWebBrowser>().RequestAppRating();
                    RatingHelper.UserDoesNotWantToRateForNow();
                }
                else
                {
                    RatingHelper.UserDoesNotWantToRateForNow();
                }
            }
        }
    }
}
