/*
 * Checks the DatabaseHelper singleton against the shared device's storage: storing a word shown in
 * reverse, storing one shown as is, and deleting a subject together with its words.
 * SubjectWithWord creates the tables, then saves a subject and a word whose SubjectId is the Id
 * that the save gave the subject. Each test makes its own subject and queries by that Id, so rows
 * left by other tests in the shared database are not counted.
 */
using System.Linq;
using System.Threading.Tasks;
using Android;
using Xunit;
using ZalnoVex;

namespace Tests
{
    public class DatabaseHelperTests
    {
        private static async Task<(Subject Subject, Word Word)> SubjectWithWord()
        {
            InProcessDevice.StartApp();
            var database = DatabaseHelper.Instance();
            // Runs for every test against the same database, before any save.
            await database.CreateTables();
            var subject = new Subject { Name = "Rules", FromLanguageISOCode = "fr-FR", ToLanguageISOCode = "nl-NL" };
            await database.SaveSubject(subject);
            // subject.Id is read after SaveSubject, so the save must have set it.
            var word = new Word { SubjectId = subject.Id, OriginalWord = "bonjour", TranslatedWord = "goedendag" };
            await database.SaveWord(word);
            return (subject, word);
        }

        [Fact]
        public async Task AReversedWordIsStoredTheRightWayRound()
        {
            var (subject, word) = await SubjectWithWord();
            // Has the same Id as the stored word, with its two sides swapped and IsFavorite set.
            var shown = new Word { Id = word.Id, SubjectId = subject.Id, OriginalWord = "goedendag", TranslatedWord = "bonjour", IsFavorite = true };

            // With true, UpdateWord swaps the sides back before storing, so the row keeps
            // "bonjour" as the original.
            await DatabaseHelper.Instance().UpdateWord(shown, true);

            // GetFavoriteWords finds the word, so IsFavorite was stored too; Single fails if the
            // update added a row instead of changing one.
            var stored = (await DatabaseHelper.Instance().GetFavoriteWords(subject.Id)).Single();
            Assert.Equal(("bonjour", "goedendag"), (stored.OriginalWord, stored.TranslatedWord));
            // The object passed in keeps its reversed order.
            Assert.Equal(("goedendag", "bonjour"), (shown.OriginalWord, shown.TranslatedWord));
        }

        [Fact]
        public async Task AWordShownUnreversedIsStoredAsItIs()
        {
            var (subject, word) = await SubjectWithWord();
            word.TranslatedWord = "hallo";

            // With false, the word is stored with its sides unchanged.
            await DatabaseHelper.Instance().UpdateWord(word, false);

            Assert.Equal("hallo", (await DatabaseHelper.Instance().GetWords(subject.Id)).Single().TranslatedWord);
        }

        [Fact]
        public async Task DeletingASubjectDeletesItsWords()
        {
            var (subject, _) = await SubjectWithWord();

            await DatabaseHelper.Instance().DeleteSubject(subject);

            // One DeleteSubject call removes both the subject's words and the subject row.
            Assert.Empty(await DatabaseHelper.Instance().GetWords(subject.Id));
            Assert.Null(await DatabaseHelper.Instance().GetSubjectById(subject.Id));
        }
    }
}
