/*
 * Drives creating, validating, searching, editing, deleting and opening subjects through Launcher
 * commands, checking the list rows and the pages shown.
 */
using Xunit;
using static Tests.Launcher;

namespace Tests
{
    public class SubjectTests
    {
        [Fact]
        public void ANewSubjectShowsItsNameAndShortLanguageNames()
        {
            var screen = Use(NewSubject("French words", "French (France)", "Dutch (The Netherlands)"));

            // The row gives the language names without their region.
            Assert.Contains("row French words / French - Dutch", screen);
        }

        [Fact]
        public void ASubjectWithoutANameOrLanguageIsNotSaved()
        {
            // Only one language is picked, so Save is refused at screens[5], and back at
            // screens[6] leaves without a Verbs row.
            var screens = Run(FreshData(), "answer Allow", "tap Nieuw", "type 1 Verbs", "pick 2 French (France)", "tap Save", "back");

            Assert.Contains("snackbar: Enter a name and choose both languages", screens[5]);
            Assert.Contains("== New subject ==", screens[5]);
            Assert.DoesNotContain("Verbs", screens[6]);
        }

        [Fact]
        public void SearchKeepsTheSubjectsWhoseNameHoldsTheText()
        {
            var screens = Run(FreshData(), new[] { "answer Allow" }
                .With(NewSubject("French words", "French (France)", "Dutch (The Netherlands)"))
                .With(NewSubject("Spanish food", "Spanish (Spain)", "Dutch (The Netherlands)"))
                .With("type Search FRE", "type Search"));

            // FRE finds French words whatever the case; the empty search in screens[13] brings
            // Spanish food back.
            Assert.Contains("French words", screens[12]);
            Assert.DoesNotContain("Spanish food", screens[12]);
            Assert.Contains("Spanish food", screens[13]);
        }

        [Fact]
        public void EditingASubjectChangesItsRow()
        {
            // menu 4 Edit opens the menu of the subject row; the name and the target language are
            // then changed.
            var screen = Use(NewSubject("French words", "French (France)", "Dutch (The Netherlands)")
                .With("menu 4 Edit", "type 1 French verbs", "pick 3 German (Germany)", "tap Save"));

            Assert.Contains("row French verbs / French - German", screen);
        }

        [Fact]
        public void ADeletedSubjectStaysGone()
        {
            var data = FreshData();
            var screens = Run(data, new[] { "answer Allow" }
                .With(NewSubject("French words", "French (France)", "Dutch (The Netherlands)"))
                .With(NewSubject("Spanish food", "Spanish (Spain)", "Dutch (The Netherlands)"))
                .With("menu 4 Delete", "type Search o"));
            // A new run on the same data checks that the deletion was stored.
            var restarted = Run(data);

            // The search "o" would match both names, so French words is missing only because it
            // was deleted.
            Assert.DoesNotContain("French words", screens[13]);
            Assert.Contains("Spanish food", screens[13]);
            Assert.DoesNotContain("French words", restarted[0]);
        }

        [Fact]
        public void TappingASubjectOpensItsWords()
        {
            var screen = Use(NewSubject("French words", "French (France)", "Dutch (The Netherlands)").With("tap 4"));

            Assert.Contains("== French words ==", screen);
            // The word page gives the full language names, joined by ">".
            Assert.Contains("French (France) > Dutch (The Netherlands)", screen);
        }
    }
}
