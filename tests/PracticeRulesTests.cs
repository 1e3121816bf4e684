/*
 * Checks practice rules that run inside the app's controls and view models: the memory grid's
 * matching and counting, the typing mode's answer comparison and counts, and when the rating
 * dialog is due. Each test starts the shared device and makes its UI calls through Device.Run on
 * that device's thread. Settle then waits for the main looper and async work before any results
 * are read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Xamarin.Essentials;
using Button = Xamarin.Forms.Button;
using Xunit;
using ZalnoVex;
using ZalnoVex.Helpers;
using ZalnoVex.ViewModels;
using ZalnoVex.Views.Controls;

namespace Tests
{
    public class PracticeRulesTests
    {
        /// <summary>
        /// Two of these words give the memory grid its four cards; the typing test uses all three.
        /// </summary>
        private static readonly List<Word> Words = new List<Word>
        {
            new Word { OriginalWord = "bonjour", TranslatedWord = "goedendag" },
            new Word { OriginalWord = "merci", TranslatedWord = "dank je" },
            new Word { OriginalWord = "oui", TranslatedWord = "ja" }
        };

        [Fact]
        public void MemoryKeepsMatchesUpTurnsWrongPairsDownAndCountsBoth()
        {
            InProcessDevice.StartApp();
            (int, int, int)? finished = null;
            var grid = Device.Run(() =>
            {
                // The callback receives the result tuple when the game ends; until then finished
                // stays null.
                var game = new GameGridClassic { MemoryFinished = result => finished = result };
                game.SetData(Words.Take(2).ToList());
                return game;
            });
            var cards = grid.Children.Cast<Button>().ToList();
            var texts = new string[4];
            // Two shown texts match when, taken as an unordered pair, they equal the two sides of
            // some word.
            bool Match(int a, int b) => Words.Any(w => new[] { w.OriginalWord, w.TranslatedWord }.OrderBy(t => t).SequenceEqual(new[] { texts[a], texts[b] }.OrderBy(t => t)));
            int wrong = 0;

            // With four cards from two words, if cards 0 and 1 do not match, their partners are
            // cards 2 and 3, so 2 and 3 cannot match either. Wrong therefore ends as 0 or 2.
            foreach (var (a, b) in new[] { (0, 1), (2, 3) })
            {
                var tappedWhileWrongPairUp = Device.Run(() =>
                {
                    cards[a].SendClicked();
                    cards[b].SendClicked();
                    (texts[a], texts[b]) = (cards[a].Text, cards[b].Text);
                    if (Match(a, b))
                        return string.Empty;
                    // While a wrong pair is face up, a third card is tapped (card 2 after pair
                    // 0-1, card 0 after pair 2-3); it must stay face down, with empty text.
                    cards[3 - b].SendClicked();
                    return cards[3 - b].Text;
                });
                InProcessDevice.Settle();
                wrong += Match(a, b) ? 0 : 1;
                Assert.Equal(string.Empty, tappedWhileWrongPairUp);
                // Right after settling, the pair's second card still shows its text.
                Assert.Equal(texts[b], cards[b].Text);
                if (!Match(a, b))
                {
                    // Sleeps past the delay after which a wrong pair turns back, so cards[b] must
                    // then be empty.
                    Thread.Sleep(1200);
                    InProcessDevice.Settle();
                    Assert.Equal(string.Empty, cards[b].Text);
                }
            }
            // Every side of both words was seen exactly once.
            Assert.Equal(new[] { "bonjour", "dank je", "goedendag", "merci" }, texts.OrderBy(t => t));

            if (wrong > 0)
            {
                // When both pairs were wrong, the texts already read give the solution: card 0
                // with its partner, then the two cards left.
                Device.Run(() =>
                {
                    cards[0].SendClicked();
                    cards[Enumerable.Range(1, 3).Single(i => Match(0, i))].SendClicked();
                    var rest = Enumerable.Range(1, 3).Where(i => !Match(0, i)).ToList();
                    cards[rest[0]].SendClicked();
                    cards[rest[1]].SendClicked();
                });
            }

            Assert.All(cards, c => Assert.NotEqual(string.Empty, c.Text));
            // The result is two pairs, with either 2 turns and no misses or 4 turns and two
            // misses, as in (2, 4, 2).
            Assert.Equal((2, wrong > 0 ? 4 : 2, wrong), finished);
        }

        [Fact]
        public void TypingIgnoresCaseAndSurroundingSpacesAndCountsBothKinds()
        {
            InProcessDevice.StartApp();
            var changed = 0;
            // The callback counts how often the view model reports a change and returns a task
            // that is already finished.
            var typing = Device.Run(() => new TypingViewModel(Words, "fr-FR", "nl-NL", () => { changed++; return Task.CompletedTask; }));
            // Looks up the expected answer for the word the view model is showing now.
            string TranslationOf(string word) => Words.Single(w => w.OriginalWord == word).TranslatedWord;

            // The answer is upper-cased and padded with spaces, yet still counts as correct.
            Device.Run(() => { typing.EnteredWord = "  " + TranslationOf(typing.OriginalWord).ToUpperInvariant() + " "; typing.TryCommand.Execute(null); });
            InProcessDevice.Settle();
            Device.Run(() => { typing.EnteredWord = "nee"; typing.TryCommand.Execute(null); });
            InProcessDevice.Settle();

            Assert.Equal("Correct answers: 1", typing.CorrectAnswersText);
            Assert.Equal("Incorrect answers: 1", typing.IncorrectAnswersText);
            // There is one change report per tried answer, whether right or wrong.
            Assert.Equal(2, changed);
            // The entry is cleared after each try.
            Assert.Equal(string.Empty, typing.EnteredWord);
        }

        [Fact]
        public void TheRatingDialogIsDueOnceAtTheFifteenthGame()
        {
            InProcessDevice.StartApp();
            var due = Device.Run(() =>
            {
                // The count starts at 1 with rating wanted; ShouldShowRatingDialog is then read 16
                // times in a row.
                Preferences.Set("NumberOfGames", 1);
                Preferences.Set("UserWantsToRate", true);
                return Enumerable.Range(0, 16).Select(_ => RatingHelper.ShouldShowRatingDialog).ToList();
            });

            // Only the read at index 14, the fifteenth, is true. The reads differ with no other
            // call between them, so the property changes its own state when read, and it does not
            // fire again on the sixteenth read.
            Assert.Equal(new[] { 14 }, due.Select((d, i) => (d, i)).Where(x => x.d).Select(x => x.i));
        }
    }
}
