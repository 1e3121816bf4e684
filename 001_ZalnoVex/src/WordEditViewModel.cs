/*
 * Backs a page for entering a word and its translation in one subject, either creating a new word
 * or editing the one passed in. The constructor copies the word's texts into the bindable
 * properties and starts loading the subject's two language names in the background. When the names
 * arrive, property-changed notifications refresh the titles and placeholders. Both commands go
 * through Save, which checks the texts, trims them, writes the word through DatabaseHelper and
 * announces it by MessagingCenter. After a save, save-and-next clears the form for another new
 * word and raises the static focus event, while save-and-close pops the page.
 */
using System;
using System.Windows.Input;
using Plugin.Snackbar.Service;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Adds words to a subject, or edits the given word; titles and placeholders name the subject's
    /// languages.
    /// </summary>
    public class WordEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised after "save and next", so the page can put the cursor back in the first field.
        /// </summary>
        public static event EventHandler SetEntryFocus;

        readonly int _subjectId;
        /// <summary>
        /// Null means the next save inserts a new word; otherwise Save writes into this object.
        /// </summary>
        Word _word;
        string _originalWord;
        string _translatedWord;
        /// <summary>
        /// Empty until LoadLanguages finishes, so a title reads just " *" and a placeholder ends
        /// after "in ".
        /// </summary>
        string _fromLanguage = string.Empty;
        string _toLanguage = string.Empty;

        public WordEditViewModel(Word word, int subjectId)
        {
            _word = word;
            _subjectId = subjectId;
            _originalWord = word?.OriginalWord;
            _translatedWord = word?.TranslatedWord;
            Title = word == null ? "New word" : "Edit word";
            // LoadLanguages is async void, so the constructor returns before the names are known;
            // the four derived properties are re-announced once they are.
            LoadLanguages();
        }

        public string Title { get; }

        public ICommand SaveAndNextCommand => new Command(async () =>
        {
            if (await Save())
            {
                // Without this, the next save would overwrite the word just stored instead of
                // adding a new one.
                _word = null;
                OriginalWord = string.Empty;
                TranslatedWord = string.Empty;
                SetEntryFocus?.Invoke(this, EventArgs.Empty);
            }
        });

        public ICommand SaveAndCloseCommand => new Command(async () =>
        {
            if (await Save())
            {
                await DependencyService.Get<NavigationService>().PopCurrentPage();
            }
        });

        public string OriginalWord
        {
            get => _originalWord;
            set
            {
                _originalWord = value;
                RaisePropertyChanged(nameof(OriginalWord));
            }
        }

        public string TranslatedWord
        {
            get => _translatedWord;
            set
            {
                _translatedWord = value;
                RaisePropertyChanged(nameof(TranslatedWord));
            }
        }

        public string OriginalWordTitle => _fromLanguage + " *";

        public string TranslatedWordTitle => _toLanguage + " *";

        public string OriginalWordPlaceholder => "Enter the word in " + _fromLanguage;

        public string TranslatedWordPlaceholder => "Enter the translation in " + _toLanguage;

        async void LoadLanguages()
        {
            var subject = await DatabaseHelper.Instance().GetSubjectById(_subjectId);
            // An unknown subject id leaves both language names empty, and no property change is
            // raised.
            if (subject == null)
            {
                return;
            }

            _fromLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(subject.FromLanguageISOCode);
            _toLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(subject.ToLanguageISOCode);
            RaisePropertyChanged(nameof(OriginalWordTitle));
            RaisePropertyChanged(nameof(TranslatedWordTitle));
            RaisePropertyChanged(nameof(OriginalWordPlaceholder));
            RaisePropertyChanged(nameof(TranslatedWordPlaceholder));
        }

        /// <summary>
        /// Both texts are required; without them nothing is saved and false comes back.
        /// </summary>
        async System.Threading.Tasks.Task<bool> Save()
        {
            // Text made only of spaces counts as missing, so " " gives the snackbar and false.
            if (string.IsNullOrWhiteSpace(OriginalWord) || string.IsNullOrWhiteSpace(TranslatedWord))
            {
                await SnackbarService.ShowSnackbar("Enter the word and its translation", Color.Red, Color.White, Plugin.Snackbar.SnackbarPosition.Top);
                return false;
            }

            bool isNew = _word == null;
            // A new word gets only the subject id here; its texts are set on the next lines, as
            // for an edited word.
            var word = _word ?? new Word { SubjectId = _subjectId };
            word.OriginalWord = OriginalWord.Trim();
            word.TranslatedWord = TranslatedWord.Trim();
            await DatabaseHelper.Instance().SaveWord(word);

            // The message name follows isNew, taken before _word could change, so an edit sends
            // "ChangedWord" with the same object that was passed in.
            MessagingCenter.Send(this, isNew ? "AddWord" : "ChangedWord", word);
            return true;
        }
    }
}
