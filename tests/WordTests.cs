/*
 * Drives adding, validating, editing, deleting, starring and reversing words in a subject through
 * Launcher commands, and checks the rows, form fields and hints on the word page.
 */
using Xunit;
using static Tests.Launcher;

namespace Tests
{
    public class WordTests
    {
        [Fact]
        public void WordsAreAddedOneAfterAnother()
        {
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(FrenchWords())
                .With("tap Nieuw", "type 1 bonjour", "type 2 goedendag", "tap Save and add another word", "type 1 merci", "type 2 dank je", "tap Save and close"));

            // screens[8] is the empty new-word form, its first field labelled with the source
            // language.
            Assert.Contains("[1] entry Enter the word in French (France): ", screens[8]);
            Assert.Contains("Dutch (The Netherlands) *", screens[8]);
            // After "Save and add another word" the form comes back with field 1 empty and focused
            // for the next pair.
            Assert.Contains("[1] entry Enter the word in French (France):  (focused)", screens[11]);
            Assert.Contains("== New word ==", screens[11]);
            Assert.Contains("row bonjour | goedendag", screens[14]);
            Assert.Contains("row merci | dank je", screens[14]);
        }

        [Fact]
        public void AWordNeedsBothTexts()
        {
            var screen = Use(FrenchWords().With("tap Nieuw", "type 1 bonjour", "tap Save and close"));

            Assert.Contains("snackbar: Enter the word and its translation", screen);
            Assert.Contains("== New word ==", screen);
        }

        [Fact]
        public void AWordIsEditedAndDeletedThroughItsRow()
        {
            // menu 5 acts on the first word row.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(FrenchWords("bonjour", "goedendag"))
                .With("menu 5 Edit", "type 2 hallo", "tap Save and close", "menu 5 Delete"));

            // The edit form opens filled in with the stored word.
            Assert.Contains("entry Enter the word in French (France): bonjour", screens[12]);
            Assert.Contains("row bonjour | hallo", screens[14]);
            // Deleting the only word leaves the empty-list text.
            Assert.Contains("No words added yet", screens[15]);
        }

        [Fact]
        public void AStarredWordIsAFavouriteUntilUnstarred()
        {
            // tap 6 is the star of the first row; on the Favorites tab the same tap unstars it and
            // empties the tab.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(FrenchWords("bonjour", "goedendag", "merci", "dank je"))
                .With("tap 6", "tap Favorites", "tap 6"));

            Assert.Contains("[6] image button star_filled", screens[16]);
            Assert.Contains("row bonjour | goedendag", screens[17]);
            Assert.DoesNotContain("merci", screens[17]);
            Assert.Contains("No words marked as favorite yet", screens[18]);
        }

        [Fact]
        public void ReversingSwapsTheWordsAndStoresChangesTheRightWayRound()
        {
            // The list is reversed, the first word starred, edited and saved unchanged, and the
            // list reversed back.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(FrenchWords("bonjour", "goedendag"))
                .With("tap reverse.png", "tap 6", "menu 5 Edit", "tap Save and close", "tap reverse.png"));

            Assert.Contains("Dutch (The Netherlands) > French (France)", screens[12]);
            Assert.Contains("row goedendag | bonjour", screens[12]);
            // In the reversed view the edit form still has French in field 1, so the word is
            // stored the original way round.
            Assert.Contains("entry Enter the word in French (France): bonjour", screens[14]);
            Assert.Contains("row goedendag | bonjour", screens[15]);
            Assert.Contains("French (France) > Dutch (The Netherlands)", screens[16]);
            Assert.Contains("row bonjour | goedendag", screens[16]);
            // The star set in the reversed view is kept.
            Assert.Contains("star_filled", screens[16]);
        }

        [Fact]
        public void AWordAddedWhileFavouritesShowPointsToAll()
        {
            // A word added while Favorites is selected brings a hint to look under All, and the
            // tab stays selected.
            var screen = Use(FrenchWords().With("tap Favorites", "tap Nieuw", "type 1 oui", "type 2 ja", "tap Save and close"));

            Assert.Contains("snackbar: Tap on 'All' words tab to see the word(s) you just added", screen);
            Assert.Contains("tab Favorites (selected)", screen);
        }

        [Fact]
        public void TappingARowTellsHowToEditOrDelete()
        {
            var screen = Use(FrenchWords("bonjour", "goedendag").With("tap 5"));

            // A short tap on a row only tells how to reach edit and delete.
            Assert.Contains("snackbar: Long press an item to edit or delete", screen);
        }
    }
}
