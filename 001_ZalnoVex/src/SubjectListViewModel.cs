/*
 * Backs the subject list screen by loading subjects from the database into a full list, labelling
 * each with its language pair, and mirroring them into the observable Subjects collection the view
 * binds to. Search text filters that full list by name into Subjects, and selecting a subject
 * navigates to its word list. Add and change messages from the edit view model trigger a full
 * reload. Delete messages from the list page remove the item locally without reloading. Commands
 * open the about page or a blank edit page, or show a platform-specific hint.
 */
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Plugin.Snackbar.Service;

namespace ZalnoVex
{
    public class SubjectListViewModel : BaseViewModel
    {
        #region Subjects
        /// <summary>
        /// Full, unfiltered subjects as last loaded; every search filters this list, so deletions
        /// must also be applied here.
        /// </summary>
        List<Subject> _originalList;
        List<Subject> _filteredList;
        Subject _subject;
        string _searchText;

        public MvvmHelpers.ObservableRangeCollection<Subject> Subjects { get; set; }

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public ICommand OpenAboutPageCommand => new Command(() => OpenPage(new AboutPage()));

        public ICommand OpenSubjectEditPageCommand => new Command(() => OpenPage(new SubjectEditPage(null)));

        public ICommand LongPressedOnListViewCommand => new Command(() => OnListViewLongPress());

        public Subject SelectedSubject
        {
            get => _subject;
            set
            {
                // Only a real change triggers navigation, so assigning the same subject again does
                // nothing.
                if (_subject != value)
                {
                    _subject = value;
                    RaisePropertyChanged(nameof(SelectedSubject));
                    // Assigning null also reaches HandleItemSelected, which ignores it, so
                    // clearing the selection never navigates.
                    HandleItemSelected(_subject);
                }
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(nameof(SearchText));
                    // Filtering runs on every changed value, for example on each keystroke.
                    HandleSearchTextChanged(value);
                }
            }
        }

        public SubjectListViewModel()
        {
            Subjects = new MvvmHelpers.ObservableRangeCollection<Subject>();
            _originalList = new List<Subject>();
            _filteredList = new List<Subject>();
            // GetData is async void and not awaited, so the constructor returns before loading
            // finishes and Subjects starts out empty.
            GetData();
            SubscribeForChanges();
        }

        /// <summary>
        /// Subscribe to changes from all relevant pages via MessagingCenter
        /// </summary>
        void SubscribeForChanges()
        {
            // The Subject payload is unused, and a full reload recomputes every language label.
            MessagingCenter.Subscribe<SubjectEditViewModel, Subject>(this, "AddSubject", (obj, item) =>
            {
                GetData();
            });
            MessagingCenter.Subscribe<SubjectEditViewModel, Subject>(this, "ChangedSubject", (obj, item) =>
            {
                GetData();
            });
            // Removes the item from the visible collection and from the unfiltered list, so a later
            // search does not bring it back.
            MessagingCenter.Subscribe<SubjectListPage, Subject>(this, "DeleteSubject", (obj, item) =>
            {
                _originalList.RemoveAll(s => s.Id == item.Id);
                for (int i = 0; i < Subjects.Count; i++)
                {
                    if (Subjects[i].Id == item.Id)
                    {
                        Subjects.RemoveAt(i);
                    }
                }
            });
        }

        /// <summary>
        /// Gets all Subjects from database and replaces the range of the observable collection.
        /// It also gets them redundantly in a private list leveraged for filtering the list
        /// </summary>
        async void GetData()
        {
            // Tables are ensured before the query runs.
            await DatabaseHelper.Instance().CreateTables();
            _originalList = await DatabaseHelper.Instance().GetSubjects();

            foreach (var subject in _originalList)
            {
                var fromLanguageShortName = LanguageISOHelper.GetShortenedLanguageNameForISOLanguageCode(subject.FromLanguageISOCode);
                var toLanguageShortName = LanguageISOHelper.GetShortenedLanguageNameForISOLanguageCode(subject.ToLanguageISOCode);

                // For example, if the two codes map to short names "EN" and "DE", the label is "EN
                // - DE"; if either lookup returns null or empty, the label becomes "Unknown
                // languages".
                if (!string.IsNullOrEmpty(fromLanguageShortName) && !string.IsNullOrEmpty(toLanguageShortName))
                {
                    subject.LanguageFromTo = fromLanguageShortName + " - " + toLanguageShortName;
                }
                else
                {
                    subject.LanguageFromTo = "Unknown languages";
                }
            }

            // Replaces the visible items with the complete list, whatever the current SearchText
            // holds.
            Subjects.ReplaceRange(_originalList);
        }

        /// <summary>
        /// Opens the details page of the selected subject if the item is not null.
        /// </summary>
        /// <param name="selectedSubject">Item that has been selected.</param>
        async void HandleItemSelected(Subject selectedSubject)
        {
            if (selectedSubject != null)
            {
                // The deselect message is sent before navigation is awaited.
                MessagingCenter.Send(this, "DeselectSubject");
                await DependencyService.Get<NavigationService>().GoToPage(new WordListPage(selectedSubject), true);
            }
        }

        /// <summary>
        /// Updates the displayed subjects to those whose name contains the filter string
        /// </summary>
        /// <param name="value">Filter string</param>
        void HandleSearchTextChanged(string value)
        {
            // Null or empty text restores the full list without filtering.
            if (value == null || value.Length == 0)
            {
                Subjects.ReplaceRange(_originalList);
                return;
            }
            // Both sides are lower-cased, so this is a case-insensitive substring match: "ma"
            // matches "Math" and "Grammar".
            _filteredList = _originalList.Where(t => t.Name.ToLower().Contains(value.ToLower())).ToList();
            Subjects.ReplaceRange(_filteredList);
        }

        async void OpenPage(Page page)
        {
            await DependencyService.Get<NavigationService>().GoToPage(page, true);
        }

        async void OnListViewLongPress()
        {
            string snackbarText = string.Empty;

            // The hint wording depends on the platform: swipe on iOS, long press elsewhere.
            if (Device.RuntimePlatform == Device.iOS)
            {
                snackbarText = "Swipe an item to the left to edit or delete";
            }
            else
            {
                snackbarText = "Long press an item to edit or delete";
            }

            // The snackbar is shown at the top with a short duration.
            await SnackbarService.ShowSnackbar(
                snackbarText,
                Color.FromRgb(50, 168, 82),
                Color.White,
                Plugin.Snackbar.SnackbarPosition.Top,
                SnackbarDuration.Short);
        }
        #endregion
    }
}
