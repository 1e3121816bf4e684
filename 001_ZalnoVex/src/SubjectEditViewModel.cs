/*
 * Backs the page for adding or editing a subject. A null subject means adding; otherwise the
 * fields start from its name and from its two language codes turned into display names. The
 * language list loads asynchronously after construction. Save turns the chosen names back into ISO
 * codes, stores the subject, tells other pages through MessagingCenter and then pops this page.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Plugin.Snackbar.Service;
using Xamarin.Forms;

namespace ZalnoVex
{
    /// <summary>
    /// Adds a subject, or edits the given one: a name and the languages of its words.
    /// </summary>
    public class SubjectEditViewModel : BaseViewModel
    {
        readonly Subject _subject;
        string _name;
        string _fromLanguageFull;
        string _toLanguageFull;
        /// <summary>
        /// Starts empty rather than null, so a picker bound to it has a list before the load
        /// finishes.
        /// </summary>
        List<string> _languagesToChoose = new List<string>();

        public SubjectEditViewModel(Subject subject)
        {
            _subject = subject;
            Title = subject == null ? "New subject" : "Edit subject";

            if (subject != null)
            {
                _name = subject.Name;
                // The subject stores ISO codes while the pickers work with display names, so the
                // codes are turned into names here and back into codes in Save.
                _fromLanguageFull = LanguageISOHelper.GetLanguageNameForISOLanguageCode(subject.FromLanguageISOCode);
                _toLanguageFull = LanguageISOHelper.GetLanguageNameForISOLanguageCode(subject.ToLanguageISOCode);
            }

            // Not awaited: the constructor returns at once, and LanguagesToChoose raises its
            // change when the list arrives.
            LoadLanguages();
        }

        public string Title { get; }

        public ICommand SaveCommand => new Command(Save);

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string FromLanguageFull
        {
            get => _fromLanguageFull;
            set
            {
                _fromLanguageFull = value;
                RaisePropertyChanged(nameof(FromLanguageFull));
            }
        }

        public string ToLanguageFull
        {
            get => _toLanguageFull;
            set
            {
                _toLanguageFull = value;
                RaisePropertyChanged(nameof(ToLanguageFull));
            }
        }

        public List<string> LanguagesToChoose
        {
            get => _languagesToChoose;
            set
            {
                _languagesToChoose = value;
                RaisePropertyChanged(nameof(LanguagesToChoose));
            }
        }

        async void LoadLanguages()
        {
            LanguagesToChoose = await LanguageISOHelper.GetLanguageDisplayNamesForInstalledLocales();
        }

        /// <summary>
        /// The name and both languages are required; without them nothing is saved.
        /// </summary>
        async void Save()
        {
            // The name must hold at least one non-space character; the languages only need to be
            // non-empty.
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrEmpty(FromLanguageFull) || string.IsNullOrEmpty(ToLanguageFull))
            {
                await SnackbarService.ShowSnackbar("Enter a name and choose both languages", Color.Red, Color.White, Plugin.Snackbar.SnackbarPosition.Top);
                return;
            }

            // Editing changes the passed instance in place, so holders of it see the new values.
            // Adding makes a new Subject with Id 0, which SaveSubject inserts.
            var subject = _subject ?? new Subject();
            subject.Name = Name.Trim();
            subject.FromLanguageISOCode = LanguageISOHelper.GetISOLanguageCodeForLanguageName(FromLanguageFull);
            subject.ToLanguageISOCode = LanguageISOHelper.GetISOLanguageCodeForLanguageName(ToLanguageFull);

            await DatabaseHelper.Instance().SaveSubject(subject);

            // The message name tells listeners whether to add the subject or refresh it, and the
            // saved instance is the message argument.
            MessagingCenter.Send(this, _subject == null ? "AddSubject" : "ChangedSubject", subject);
            // Popped only after the save and the message, so subscribers have already handled the
            // change.
            await DependencyService.Get<NavigationService>().PopCurrentPage();
        }
    }
}
