/*
 * Backs a subject's word list screen with two collections, all words and favorites, both reloaded
 * from the database by GetData. Reversal is applied in memory: when ListIsReversed is set, each
 * loaded word has its original and translated text swapped, and the language header and learning
 * pages get the two ISO codes in swapped order. MessagingCenter messages from the edit view model
 * and the list page keep the collections in step with adds, edits and deletes. The commands open
 * learning modes on whichever collection belongs to the selected tab, after checking it has enough
 * words.
 */
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using MvvmHelpers;
using System;
using Plugin.Snackbar;

namespace ZalnoVex
{
    public class WordListViewModel : BaseViewModel
    {
        /// <summary>
        /// Guard so a second reverse tap while a reload is still running does not flip
        /// ListIsReversed again.
        /// </summary>
        private bool _isReversing;

        #region Fields

        /// <summary>
        /// Set once from the subject passed to the constructor and used for every reload and page
        /// opened.
        /// </summary>
        private int _subjectId;
        /// <summary>
        /// Loaded lazily by the first GetData and then reused, so later changes to the stored
        /// subject's language codes are not picked up by this instance.
        /// </summary>
        private Subject _subject;
        /// <summary>
        /// 0 selects the all-words tab and 1 the favorites tab; in the Open*Page methods any value
        /// other than 0 takes the favorites branch.
        /// </summary>
        private int _selectedTabIndex;
        /// <summary>
        /// Set when a word arrives through "AddWord" while tab 1 is selected, and cleared once
        /// CheckIfWordsAreAddedWhileFavoriteTabWasOpen has shown its hint.
        /// </summary>
        private bool _wordAddedWhileFavoriteTabOpen;

        #endregion

        #region Commands

        /// <summary>
        /// Each get builds a new Command that captures _subjectId; the other command getters follow
        /// the same pattern.
        /// </summary>
        public ICommand OpenItemEditPageCommand
        {
            get
            {
                return new Command(() => OpenItemEditPage(_subjectId));
            }
        }

        public ICommand OpenQuestionsCommand
        {
            get
            {
                return new Command(() => OpenQuestionsPage(_subjectId));
            }
        }

        public ICommand OpenMemoryCommand
        {
            get
            {
                return new Command(() => OpenMemoryPage(_subjectId));
            }
        }

        public ICommand OpenTypingCommand
        {
            get
            {
                return new Command(() => OpenTypingPage(_subjectId));
            }
        }

        public ICommand ReverseListCommand
        {
            get
            {
                return new Command(() => ReverseList());
            }
        }

        public ICommand OpenPurchasePageCommand
        {
            get
            {
                return new Command(() => OpenPurchagePage());
            }
        }

        /// <summary>
        /// The bound Word is the item instance from Words or FavoriteWords, so its toggled
        /// IsFavorite shows directly in the bound list.
        /// </summary>
        public ICommand FavoriteWordCommand
        {
            get
            {
                return new Command<Word>((word) => UpdateFavoriteStateForWord(word));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Contents are replaced as a whole through ReplaceRange in GetData, on the main thread.
        /// </summary>
        public ObservableRangeCollection<Word> Words { get; set; }

        public ObservableRangeCollection<Word> FavoriteWords { get; set; }

        /// <summary>
        /// Plain field with no change notification; bindings see its effect only through the
        /// reloaded collections and LanguagesFromTo.
        /// </summary>
        public bool ListIsReversed;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Header text in the form "first &gt; second" of language names, written by
        /// SetLanguagesFromToText.
        /// </summary>
        public string LanguagesFromTo
        {
            get
            {
                return _languagesFromTo;
            }
            set
            {
                if (_languagesFromTo != value)
                {
                    _languagesFromTo = value;
                    RaisePropertyChanged("LanguagesFromTo");
                }
            }
        }

        private bool _showEmptyTextAllWords;

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, unlike Title.
        /// </summary>
        public bool ShowEmptyTextAllWords
        {
            get
            {
                return _showEmptyTextAllWords;
            }
            set
            {
                _showEmptyTextAllWords = value;
                this.RaisePropertyChanged("ShowEmptyTextAllWords");
            }
        }

        private bool _showEmptyTextFavoritesWords;

        public bool ShowEmptyTextFavoritesWords
        {
            get
            {
                return _showEmptyTextFavoritesWords;
            }
            set
            {
                _showEmptyTextFavoritesWords = value;
                this.RaisePropertyChanged("ShowEmptyTextFavoritesWords");
            }
        }

        private string _title;
        private string _languagesFromTo;

        #endregion

        /// <summary>
        /// selectedSubject must not be null, since its Id and Name are read at once.
        /// </summary>
        public WordListViewModel(Subject selectedSubject)
        {
            _subjectId = selectedSubject.Id;
            Title = selectedSubject.Name;
            Words = new ObservableRangeCollection<Word>();
            FavoriteWords = new ObservableRangeCollection<Word>();
            // The returned Task is not awaited, so loading finishes after the constructor returns
            // and the collections start empty.
            GetData(_subjectId);
            SubscribeForChanges();
        }

        #region Public methods

        /// <summary>
        /// Every tab switch reloads both collections, which also brings favorites toggled on the
        /// other tab into view.
        /// </summary>
        public void UpdateSelectedTabIndex(int index)
        {
            _selectedTabIndex = index;
            GetData(_subjectId);
        }

        /// <summary>
        /// Shows the hint at most once per flagged add, because the flag is cleared before the
        /// snackbar is awaited.
        /// </summary>
        public async void CheckIfWordsAreAddedWhileFavoriteTabWasOpen()
        {
            if (_wordAddedWhileFavoriteTabOpen)
            {
                _wordAddedWhileFavoriteTabOpen = false;
                await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Tap on 'All' words tab to see the word(s) you just added", Color.Green, Color.White);
            }
        }

        /// <summary>
        /// Subscriptions are keyed on this instance; nothing here unsubscribes them.
        /// </summary>
        private void SubscribeForChanges()
        {
            // Reloads everything instead of inserting the single word, so reversal swapping and
            // favorite filtering are applied uniformly.
            MessagingCenter.Subscribe<WordEditViewModel, Word>(this, "AddWord", async (obj, item) =>
            {
                GetData(_subjectId);
                if (_selectedTabIndex == 1)
                {
                    _wordAddedWhileFavoriteTabOpen = true;
                }
            });

            MessagingCenter.Subscribe<WordEditViewModel, Word>(this, "ChangedWord", (obj, item) =>
            {
                GetData(_subjectId);
            });

            // Matches by Id rather than reference, because reloads create new Word instances that
            // differ from the one carried by the message.
            MessagingCenter.Subscribe<WordListPage, Word>(this, "DeleteWord", (obj, item) =>
            {
                for (int i = 0; i < Words.Count; i++)
                {
                    if (Words[i].Id == item.Id)
                    {
                        this.Words.RemoveAt(i);
                    }
                }

                for (int i = 0; i < FavoriteWords.Count; i++)
                {
                    if (FavoriteWords[i].Id == item.Id)
                    {
                        FavoriteWords.RemoveAt(i);
                    }
                }

                UpdateEmptyState();
            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Flips ListIsReversed and reloads, since swapping happens while loading in GetData rather
        /// than on the current items.
        /// </summary>
        private async void ReverseList()
        {
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryAction, "ReverseList");
            // While a reversal is in progress, a repeat call skips the flip and reload and only
            // refreshes the header text below.
            if (!_isReversing)
            {
                _isReversing = true;
                if (!ListIsReversed)
                {
                    ListIsReversed = true;
                    await GetData(_subjectId);
                }
                else
                {
                    ListIsReversed = false;
                    await GetData(_subjectId);
                }

                _isReversing = false;
            }

            // GetData already refreshes the header, so this call matters mainly when the guard
            // above skipped the reload.
            await SetLanguagesFromToText();
        }

        private async void OpenPurchagePage()
        {
            var rootPage = new NavigationPage(new PurchasePage());
            rootPage.BarBackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor1;
            await DependencyService.Get<NavigationService>().GoToModalPage(rootPage);
        }

        /// <summary>
        /// On the favorites tab the word is removed at once because it is being unfavorited; on the
        /// all-words tab only its flag flips and FavoriteWords stays as it is until the next
        /// GetData.
        /// </summary>
        private async void UpdateFavoriteStateForWord(Word word)
        {
            if (_selectedTabIndex == 1)
            {
                FavoriteWords.Remove(word);
            }

            word.IsFavorite = !word.IsFavorite;
            // Runs before the database write, so the empty-state text reflects a removal right
            // away.
            this.UpdateEmptyState();
            // ListIsReversed is passed along because, while reversed, the word's OriginalWord and
            // TranslatedWord hold swapped values.
            await DatabaseHelper.Instance().UpdateWord(word, ListIsReversed);
        }

        /// <summary>
        /// Cards mode needs at least one word in the selected tab's collection; otherwise a red
        /// snackbar is shown and no page opens.
        /// </summary>
        private async void OpenQuestionsPage(int subjectId)
        {
            if (_selectedTabIndex == 0)
            {
                if (Words.Count == 0)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Add some words to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    // Codes stay empty strings when no subject is found for subjectId; the page is
                    // still opened.
                    string fromLanguageISOCode = "";
                    string toLanguageISOCode = "";
                    Subject subject = await DatabaseHelper.Instance().GetSubjectById(subjectId);
                    if (subject != null)
                    {
                        // Swaps the codes to match the swapped word text, e.g. a subject stored as
                        // from X to Y gives the page from Y to X while reversed.
                        if (ListIsReversed)
                        {
                            fromLanguageISOCode = subject.ToLanguageISOCode;
                            toLanguageISOCode = subject.FromLanguageISOCode;
                        }
                        else
                        {
                            fromLanguageISOCode = subject.FromLanguageISOCode;
                            toLanguageISOCode = subject.ToLanguageISOCode;
                        }
                    }

                    // ToList passes a snapshot, so later reloads of Words do not change the list
                    // the page received.
                    await DependencyService.Get<NavigationService>().GoToPage(new QuestionsPage(Words.ToList(), fromLanguageISOCode, toLanguageISOCode));
                }
            }
            else
            {
                if (FavoriteWords.Count == 0)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Mark at least one word as favorite to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    string fromLanguageISOCode = "";
                    string toLanguageISOCode = "";
                    Subject subject = await DatabaseHelper.Instance().GetSubjectById(subjectId);
                    if (subject != null)
                    {
                        if (ListIsReversed)
                        {
                            fromLanguageISOCode = subject.ToLanguageISOCode;
                            toLanguageISOCode = subject.FromLanguageISOCode;
                        }
                        else
                        {
                            fromLanguageISOCode = subject.FromLanguageISOCode;
                            toLanguageISOCode = subject.ToLanguageISOCode;
                        }
                    }

                    await DependencyService.Get<NavigationService>().GoToPage(new QuestionsPage(FavoriteWords.ToList(), fromLanguageISOCode, toLanguageISOCode));
                }
            }

            // Tracked after either branch, including when a snackbar was shown and no page opened.
            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryStartLearningMode, "Cards");

        }

        /// <summary>
        /// Memory mode needs at least two words instead of one and takes no language codes;
        /// subjectId is not used.
        /// </summary>
        private async void OpenMemoryPage(int subjectId)
        {
            if (_selectedTabIndex == 0)
            {
                if (Words.Count < 2)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Add at least two words to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    await DependencyService.Get<NavigationService>().GoToPage(new MemoryPage(Words.ToList()));
                }
            }
            else
            {
                if (FavoriteWords.Count < 2)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Mark at least two words as favorite to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    await DependencyService.Get<NavigationService>().GoToPage(new MemoryPage(FavoriteWords.ToList()));
                }
            }

            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryStartLearningMode, "Memory");

        }

        /// <summary>
        /// Same flow as OpenQuestionsPage, opening TypingPage with the same one-word minimum and
        /// the same code swapping.
        /// </summary>
        private async void OpenTypingPage(int subjectId)
        {
            if (_selectedTabIndex == 0)
            {
                if (Words.Count == 0)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Add some words to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    string toLanguageISOCode = "";
                    string fromLanguageISOCode = "";
                    Subject subject = await DatabaseHelper.Instance().GetSubjectById(subjectId);
                    if (subject != null)
                    {
                        if (ListIsReversed)
                        {
                            fromLanguageISOCode = subject.ToLanguageISOCode;
                            toLanguageISOCode = subject.FromLanguageISOCode;
                        }
                        else
                        {
                            fromLanguageISOCode = subject.FromLanguageISOCode;
                            toLanguageISOCode = subject.ToLanguageISOCode;
                        }
                    }

                    await DependencyService.Get<NavigationService>().GoToPage(new TypingPage(Words.ToList(), fromLanguageISOCode, toLanguageISOCode));
                }
            }
            else
            {
                if (FavoriteWords.Count == 0)
                {
                    await Plugin.Snackbar.Service.SnackbarService.ShowSnackbar("Mark at least one word as favorite to start this mode", Color.Red, Color.White, SnackbarPosition.Bottom, Plugin.Snackbar.Service.SnackbarDuration.Short);
                }
                else
                {
                    string fromLanguageISOCode = "";
                    string toLanguageISOCode = "";
                    Subject subject = await DatabaseHelper.Instance().GetSubjectById(subjectId);
                    if (subject != null)
                    {
                        if (ListIsReversed)
                        {
                            fromLanguageISOCode = subject.ToLanguageISOCode;
                            toLanguageISOCode = subject.FromLanguageISOCode;
                        }
                        else
                        {
                            fromLanguageISOCode = subject.FromLanguageISOCode;
                            toLanguageISOCode = subject.ToLanguageISOCode;
                        }
                    }

                    await DependencyService.Get<NavigationService>().GoToPage(new TypingPage(FavoriteWords.ToList(), fromLanguageISOCode, toLanguageISOCode));
                }
            }


            AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryStartLearningMode, "Typing");

        }

        /// <summary>
        /// Reloads both collections from the database, swapping text when reversed, and updates the
        /// header and empty-state flags; every path that refreshes the list goes through here.
        /// </summary>
        public async Task GetData(int subjectId)
        {
            // Only the first call fetches the subject; later calls reuse _subject even if
            // subjectId differs.
            if (_subject == null)
            {
                _subject = await DatabaseHelper.Instance().GetSubjectById(subjectId);
            }

            // Awaited before loading words so the header is requested with the subject already
            // cached.
            await SetLanguagesFromToText();

            List<Word> words = await DatabaseHelper.Instance().GetWords(subjectId);

            // Swaps in place on freshly loaded objects, e.g. a word stored as "a" to "b" shows as
            // "b" to "a" while reversed.
            if (ListIsReversed)
            {
                // switch OriginalWord with TranslatedWord.
                foreach (var w in words)
                {
                    var originalWord = w.OriginalWord;
                    w.OriginalWord = w.TranslatedWord;
                    w.TranslatedWord = originalWord;
                }
            }

            // Collection changes are posted to the main thread because the continuation after the
            // awaits may run elsewhere.
            Device.BeginInvokeOnMainThread(() => {
                Words.ReplaceRange(words);
            });

            // Favorites come from a separate query, so their instances differ from the matching
            // ones in Words.
            List<Word> favoriteWords = await DatabaseHelper.Instance().GetFavoriteWords(subjectId);

            if (ListIsReversed)
            {
                // switch OriginalWord with TranslatedWord.
                foreach (var w in favoriteWords)
                {
                    var originalWord = w.OriginalWord;
                    w.OriginalWord = w.TranslatedWord;
                    w.TranslatedWord = originalWord;
                }
            }

            Device.BeginInvokeOnMainThread(() => {
                FavoriteWords.ReplaceRange(favoriteWords);
            });

            // Its empty-state check is also posted to the main thread, after the two ReplaceRange
            // actions above.
            UpdateEmptyState();
        }

        /// <summary>
        /// Empty-text flags read the collections on the main thread, where they are modified.
        /// </summary>
        private void UpdateEmptyState()
        {
            Device.BeginInvokeOnMainThread(() => {
                ShowEmptyTextAllWords = Words.Count == 0;
                ShowEmptyTextFavoritesWords = FavoriteWords.Count == 0;
            });
        }

        /// <summary>
        /// Builds the language header on a worker thread and posts the result to the main thread.
        /// </summary>
        public Task SetLanguagesFromToText()
        {
            return Task.Run(() =>
            {
                // Returns with LanguagesFromTo unchanged when no subject has been loaded, such as
                // when GetSubjectById found none.
                if (_subject == null)
                {
                    return;
                }

                var firstLanguage = string.Empty;
                var secondLanguage = string.Empty;

                // Unreversed, names A and B for the from and to codes give "A > B"; reversed gives
                // "B > A".
                if (!ListIsReversed)
                {
                    firstLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(_subject.FromLanguageISOCode);
                    secondLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(_subject.ToLanguageISOCode);
                }
                else
                {
                    firstLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(_subject.ToLanguageISOCode);
                    secondLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(_subject.FromLanguageISOCode);
                }

                Device.BeginInvokeOnMainThread(() => {
                    LanguagesFromTo = firstLanguage + " > " + secondLanguage;
                });
            });
        }

        private async void OpenItemEditPage(int subjectId)
        {
            // Opens the editor with null as its first argument, together with this subject's id,
            // for adding a word; the "AddWord" subscription above then reloads the list.
            await DependencyService.Get<NavigationService>().GoToPage(new WordEditPage(null, subjectId));
        }

        #endregion

    }
}
