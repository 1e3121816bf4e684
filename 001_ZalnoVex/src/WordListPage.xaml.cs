/*
 * Backs a page that lists one subject's words in two tabs, all words and favorites. The data comes
 * from a view model built from the subject, which is also the binding context. The constructor
 * adjusts the layout for purchase state, notched devices and tablets. The purchase and notch
 * checks are async void calls, so they may finish after the constructor returns. While the page is
 * visible, it listens for a "DeselectWord" message that clears selection in both lists. Row taps
 * show a hint, and context menu items delete a word (then broadcast "DeleteWord") or open an edit
 * page.
 */
using System;
using System.Threading.Tasks;
using ZalnoVex.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalnoVex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WordListPage : ContentPage
    {
        /// <summary>
        /// Holds the view model created in the constructor, which also serves as BindingContext.
        /// </summary>
        private WordListViewModel _viewModel;

        public WordListPage(Subject selectedSubject)
        {
            InitializeComponent();
            _viewModel = new WordListViewModel(selectedSubject);
            BindingContext = _viewModel;
            // These run after InitializeComponent because they read or change named controls such
            // as adView, rootLayout and the tab items.
            CheckIfFullVersionIsPurchased();
            AddExtraPaddingForNotch();
            ChangeUIBehaviorBasedOnDeviceType();
        }

        private void ChangeUIBehaviorBasedOnDeviceType()
        {
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                tabViewItemAll.FontSize = 16;
                tabViewItemFavorites.FontSize = 16;
                labelNoWords.FontSize = 16;
                labelNoFavorites.FontSize = 16;
            }
        }

        private async void AddExtraPaddingForNotch()
        {
            // On notched devices, a 20-unit bottom margin goes to the ad view if it is still
            // shown, otherwise to the button layout.
            if (DependencyService.Get<IDeviceAndAppInformation>().HasNotch)
            {
                if (!await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
                {
                    adView.Margin = new Thickness(0, 0, 0, 20);
                }
                else
                {
                    layoutButtons.Margin = new Thickness(0, 0, 0, 20);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel?.CheckIfWordsAreAddedWhileFavoriteTabWasOpen();
            // The subscription is added on every appearance and removed in OnDisappearing, so at
            // most one listener from this page is active at a time.
            MessagingCenter.Subscribe<WordListViewModel>(this, "DeselectWord", DeselectListener);
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryPageView, "WordListPage");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<WordListViewModel>(this, "DeselectWord");
        }

        public async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var list = (ListView)sender;
            var message = string.Empty;
            // The hint names the gesture that opens the row actions: swipe on iOS, long press on
            // other platforms.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    message = "Swipe an item to the left to edit or delete";
                    break;
                default:
                    message = "Long press an item to edit or delete";
                    break;
            }
            await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar(message, Color.FromRgb(50, 168, 82), Color.White, Plugin.Snackbar.SnackbarPosition.Top);
            // Clearing the selection after the snackbar removes the row highlight, so a later tap
            // is not left with a stale selection.
            list.SelectedItem = null;
        }

        public async void OnDeleteItemClick(object sender, EventArgs e)
        {
            var itemToBeDeleted = (MenuItem)sender;
            var objectToDelete = (Word)itemToBeDeleted.BindingContext;
            // The word is removed from the database first, then subscribers are sent the deleted
            // Word object.
            await DatabaseHelper.Instance().DeleteWord(objectToDelete);
            MessagingCenter.Send<WordListPage, Word>(this, "DeleteWord", objectToDelete);
        }

        public async void OnEditItemClick(object sender, EventArgs e)
        {
            try
            {
                var itemToEdit = (MenuItem)sender;
                var wordToEdit = (Word)itemToEdit.BindingContext;
                await Task.Delay(500);
                // When the list shows words reversed, a copy is passed with the two text fields
                // swapped, so the edit page matches the screen: stored Original "A", Translated
                // "B" becomes Original "B", Translated "A". Id, SubjectId and IsFavorite are
                // copied unchanged.
                if (_viewModel.ListIsReversed)
                {
                    var wordToEditReversed = new Word
                    {
                        Id = wordToEdit.Id,
                        SubjectId = wordToEdit.SubjectId,
                        OriginalWord = wordToEdit.TranslatedWord,
                        TranslatedWord = wordToEdit.OriginalWord,
                        IsFavorite = wordToEdit.IsFavorite
                    };
                    await Navigation.PushAsync(new WordEditPage(wordToEditReversed, wordToEditReversed.SubjectId), true);
                }
                else 
                {
                    await Navigation.PushAsync(new WordEditPage(wordToEdit, wordToEdit.SubjectId), true);
                }
            }
            catch (Exception)
            {
            }
        }

        private async void CheckIfFullVersionIsPurchased()
        {
            // A purchased full version removes the ad view from the root layout entirely rather
            // than hiding it.
            if (await DependencyService.Get<IPurchaseDetectionService>().IsFullVersionPurchased())
                rootLayout.Children.Remove(adView);
        }

        private void DeselectListener(WordListViewModel obj)
        {
            // The update is posted to the main thread because list selection is a UI change and
            // the message may arrive from another thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (listViewAll != null)
                    listViewAll.SelectedItem = null;
                if (listViewFavorites != null)
                    listViewFavorites.SelectedItem = null;
            });
        }

        private void TabSelectionChanged(object sender, Xamarin.CommunityToolkit.UI.Views.TabSelectionChangedEventArgs e)
        {
            // The new tab position goes to the view model and is logged as an event label, for
            // example "Index-1" for position 1.
            _viewModel?.UpdateSelectedTabIndex(e.NewPosition);
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryTabSwitch, $"Index-{e.NewPosition}");
        }
    }
}
