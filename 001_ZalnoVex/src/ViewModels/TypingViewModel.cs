/*
 * Runs a typing quiz over a shuffled copy of the words. _index points to the word being asked.
 * Each Try compares the entered answer with its translation, raises one counter, clears the entry
 * and moves on. While words remain, Try awaits the wordChanged callback given by the page; after
 * the last word it pops the page and shows a summary snackbar.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Snackbar;
using Plugin.Snackbar.Service;
using Xamarin.Forms;
using ZalnoVex.Helpers;

namespace ZalnoVex.ViewModels
{
    /// <summary>
    /// Asks the words one at a time in random order and counts the right and wrong translations.
    /// An answer is right when it equals the translation, ignoring case and surrounding spaces.
    /// </summary>
    public class TypingViewModel : BaseViewModel
    {
        readonly List<Word> _words;
        readonly Func<Task> _wordChanged;
        readonly string _toLanguage;
        int _index;
        int _correctAnswers;
        int _incorrectAnswers;
        string _enteredWord;

        public TypingViewModel(List<Word> words, string fromLanguageISOCode, string toLanguageISOCode, Func<Task> wordChanged)
        {
            // Copied before shuffling, so the caller's list keeps its order.
            _words = new List<Word>(words);
            _words.Shuffle();
            _wordChanged = wordChanged;
            _toLanguage = LanguageISOHelper.GetLanguageNameForISOLanguageCode(toLanguageISOCode);
        }

        /// <summary>
        /// Empty once every word has been answered, so the bound label clears at the end.
        /// </summary>
        public string OriginalWord => _index < _words.Count ? _words[_index].OriginalWord : string.Empty;

        public string EnteredWord
        {
            get => _enteredWord;
            set
            {
                _enteredWord = value;
                RaisePropertyChanged(nameof(EnteredWord));
            }
        }

        public string PlaceholderEnteredWord => "Translation in " + _toLanguage;

        public string CorrectAnswersText => "Correct answers: " + _correctAnswers;

        public string IncorrectAnswersText => "Incorrect answers: " + _incorrectAnswers;

        public ICommand TryCommand => new Command(Try);

        async void Try()
        {
            if (_index >= _words.Count)
            {
                // Ignores taps made after the last word has been answered.
                return;
            }

            var translation = _words[_index].TranslatedWord;
            // A null entry never equals the translation and counts as wrong. Example: the
            // translation " House" and the entry "house " are equal after trimming and ignoring
            // case.
            if (string.Equals(EnteredWord?.Trim(), translation.Trim(), StringComparison.CurrentCultureIgnoreCase))
            {
                _correctAnswers++;
                RaisePropertyChanged(nameof(CorrectAnswersText));
            }
            else
            {
                _incorrectAnswers++;
                RaisePropertyChanged(nameof(IncorrectAnswersText));
                await SnackbarService.ShowSnackbar("The right translation is: " + translation, Color.Red, Color.White, SnackbarPosition.Top);
            }

            // Example with 3 words: after the third answer _index is 3, OriginalWord turns empty
            // and the finishing branch below runs.
            _index++;
            EnteredWord = string.Empty;
            RaisePropertyChanged(nameof(OriginalWord));

            if (_index < _words.Count)
            {
                await _wordChanged();
                return;
            }

            await DependencyService.Get<NavigationService>().PopCurrentPage();
            await Task.Delay(200);
            // The summary lists the word count and both counters, for example 10 words, 7 correct
            // and 3 incorrect.
            await SnackbarService.ShowSnackbarWithAction($"Finished\n\nNumber of words: {_words.Count}\nCorrect answers: {_correctAnswers}\nIncorrect answers: {_incorrectAnswers}",
                "Close", null, AppConfigConstants.AppTheme.ColorBaseColor1, Color.White, SnackbarPosition.Top, SnackbarDuration.Long);
        }
    }
}
