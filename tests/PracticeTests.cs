/*
 * Exercises the app's three practice modes (card flipping, memory and typing), the checks that
 * refuse lists too small to practise, and the rate-app alert. Each test sends Launcher commands
 * and asserts on the text screens that come back. With Run, screens[0] is the start screen and
 * screens[i] follows the i-th command, so the indexes below count through the commands that
 * FrenchWords and NewSubject add as well. Tests that must react to a random card order hold a
 * Launcher instead and read what Send returns or what Screen shows.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Tests.Launcher;

namespace Tests
{
    public class PracticeTests
    {
        /// <summary>
        /// Commands that make the French words subject with the pairs bonjour/goedendag and
        /// merci/dank je; tests append their own steps after them.
        /// </summary>
        private static readonly string[] TwoWords = FrenchWords("bonjour", "goedendag", "merci", "dank je");

        /// <summary>
        /// The card shows bonjour or merci first, in random order.
        /// </summary>
        private static string Translation(string screen) => screen.Contains("tappable bonjour") ? "goedendag" : "dank je";

        [Fact]
        public void CardsFlipToTheTranslationAndTheNextWordUntilFinished()
        {
            // A held Launcher is needed because the first card is random and every later
            // expectation depends on it.
            using (var device = new Launcher(FreshData()))
            {
                foreach (var command in new[] { "answer Allow" }.With(TwoWords).With("tap Start Card Flipping Mode"))
                    device.Send(command);
                // E.g. if bonjour is shown, translation is goedendag, so PlayButton must speak
                // bonjour in fr-FR and flipping card 1 must show goedendag.
                var translation = Translation(device.Screen);

                Assert.Contains("spoken (fr-FR): " + (translation == "goedendag" ? "bonjour" : "merci"), device.Send("tap PlayButton"));
                Assert.Contains("tappable " + translation, device.Send("tap 1"));
                Assert.Contains("spoken (nl-NL): " + translation, device.Send("tap PlayButton"));
                // The second tap moves to the other word and the third flips it; the fourth, on
                // the last card, ends the mode and returns to the word list.
                device.Send("tap 1");
                device.Send("tap 1");
                var end = device.Send("tap 1");

                Assert.Contains("== French words ==", end);
                Assert.Contains("snackbar: Finished", end);
            }
        }

        [Fact]
        public void AutoplayFlipsAndSpeaksUntilSwitchedOff()
        {
            // Read against the asserts: screens[16] is the first card, 17 autoplay switched on, 18
            // a tap on the card, 19 after 2.7 s, 20 switched off and 21 after 3 s more.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(TwoWords)
                .With("tap Start Card Flipping Mode", "tap switch", "tap 1", "wait 2700", "tap switch", "wait 3000"));
            // The word after "tappable " on that screen, or empty when no card is shown.
            string Card(int screen) => Regex.Match(screens[screen], "tappable (.*)").Groups[1].Value;

            // Switching autoplay on flips the card at once and speaks the translation in Dutch.
            Assert.Equal(Translation(screens[16]), Card(17));
            Assert.Contains("spoken (nl-NL): " + Card(17), screens[17]);
            Assert.Contains("snackbar: Tapping on card is disabled while autoplay is enabled", screens[18]);
            // After 2.7 s autoplay has moved on to the other word, which matches neither earlier
            // face; the spoken language is left open.
            Assert.DoesNotContain(Card(19), new[] { Card(16), Card(17) });
            Assert.Contains("): " + Card(19), screens[19]);
            Assert.Contains("switch off", screens[20]);
            // With autoplay off, 3 s pass without the card changing.
            Assert.Equal(Card(20), Card(21));
        }

        [Fact]
        public void AReversedListAsksTheOtherWayRound()
        {
            // With a single pair the order is fixed: reversed, the Dutch word is the question and
            // PlayButton speaks it in nl-NL.
            var screen = Use(FrenchWords("bonjour", "goedendag").With("tap reverse.png", "tap Start Card Flipping Mode", "tap PlayButton"));

            Assert.Contains("tappable goedendag", screen);
            Assert.Contains("spoken (nl-NL): goedendag", screen);
        }

        [Fact]
        public void AnotherLanguageHasNoPlayButton()
        {
            var screen = Use(NewSubject("Elvish", "Another language", "Dutch (The Netherlands)")
                .With("tap 4", "tap Nieuw", "type 1 mellon", "type 2 vriend", "tap Save and close", "tap Start Card Flipping Mode"));

            Assert.Contains("tappable mellon", screen);
            // A subject whose source language is "Another language" still gets cards, but no play
            // button.
            Assert.DoesNotContain("PlayButton", screen);
        }

        [Fact]
        public void EmptyListsDoNotStartAMode()
        {
            // With one pair, screens[12] is Memory on All, which needs two words; after Favorites
            // is selected with none marked, card flipping (14) and typing (15) ask for one
            // favourite and memory (16) for two.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(FrenchWords("bonjour", "goedendag"))
                .With("tap Start Memory Mode", "tap Favorites", "tap Start Card Flipping Mode", "tap Start Typing Mode", "tap Start Memory Mode"));

            Assert.Contains("snackbar: Add at least two words to start this mode", screens[12]);
            Assert.Contains("snackbar: Mark at least one word as favorite to start this mode", screens[14]);
            Assert.Contains("snackbar: Mark at least one word as favorite to start this mode", screens[15]);
            Assert.Contains("snackbar: Mark at least two words as favorite to start this mode", screens[16]);
        }

        [Fact]
        public void MemoryEndsWithTheCountsWhenAllPairsAreFound()
        {
            using (var device = new Launcher(FreshData()))
            {
                foreach (var command in new[] { "answer Allow" }.With(TwoWords).With("tap Start Memory Mode"))
                    device.Send(command);
                // Two pairs give four face-down cards, each a line ending in "] button" with no
                // text after it.
                Assert.Equal(4, Regex.Matches(device.Screen, @"\] button \r?$", RegexOptions.Multiline).Count);

                while (device.Screen.Contains("== Search for matching words =="))
                {
                    // Numbers of the cards still face down on this pass.
                    var down = Regex.Matches(device.Screen, @"\[(\d+)\] button \r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
                    foreach (var other in down.Skip(1))
                    {
                        device.Send("tap " + down[0]);
                        // Once both are tapped, neither may still show as a bare button, because
                        // both are face up.
                        Assert.DoesNotMatch(new Regex(@"\[(" + down[0] + "|" + other + @")\] button \r?$", RegexOptions.Multiline), device.Send("tap " + other));
                        // If the first card is still up after 1.5 s, it stayed with its match, so
                        // the face-down list is read again; otherwise both turned back and the
                        // next card is tried.
                        if (!Regex.IsMatch(device.Send("wait 1500"), @"\[" + down[0] + @"\] button \r?$", RegexOptions.Multiline))
                            break;
                    }
                }

                // Every attempt that is not wrong finds one of the two pairs, so Attempts = Wrong
                // answers + 2; e.g. 3 wrong picks give 5 attempts.
                var counts = Regex.Match(device.Screen, @"Number of words: 2 \s+Attempts: (\d+) \s+Wrong answers: (\d+)");
                Assert.True(counts.Success, device.Screen);
                Assert.Equal(int.Parse(counts.Groups[2].Value) + 2, int.Parse(counts.Groups[1].Value));
                Assert.Contains("snackbar button Close", device.Screen);
            }
        }

        [Fact]
        public void TypingCountsTheAnswersAndShowsTheRightTranslation()
        {
            using (var device = new Launcher(FreshData()))
            {
                foreach (var command in new[] { "answer Allow" }.With(TwoWords).With("tap Start Typing Mode"))
                    device.Send(command);
                // Typing mode shows the French word as a plain line, so the screen is rewritten
                // into the form Translation checks for. The answer is sent in capitals, and it
                // still counts as correct.
                device.Send("type 1 " + Translation(device.Screen.Replace("\nbonjour", "\ntappable bonjour")).ToUpperInvariant());
                var correct = device.Send("tap Verify answer");
                device.Send("type 1 wrong");
                // enter 1 submits field 1 from the keyboard; the wrong answer to the last word
                // ends the session at the word list.
                var end = device.Send("enter 1");

                Assert.Contains("Correct answers: 1", correct);
                Assert.Contains("Correct answers: 1", end);
                Assert.Contains("Incorrect answers: 1", end);
                Assert.Contains("== French words ==", end);
            }
        }

        [Fact]
        public void TheRatingAlertShowsOnceAfterTheFifteenthGame()
        {
            var data = FreshData();
            Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
            // Seeds the Xamarin.Essentials preference store with 14 games before the first start.
            File.WriteAllText(Path.Combine(data, "shared_prefs", "com.example.studyapp.xamarinessentials.xml"), "<map><int name=\"NumberOfGames\" value=\"14\" /></map>");
            // One card-flipping game on the single pair: start, flip, finish.
            var oneGame = new[] { "tap Start Card Flipping Mode", "tap 1", "tap 1" };

            // screens[14] ends the first game, 17 the second, 18 answers the alert and 21 ends a
            // third game.
            var screens = Run(data, new[] { "answer Allow" }.With(FrenchWords("bonjour", "goedendag")).With(oneGame).With(oneGame).With("answer Rate").With(oneGame));

            Assert.DoesNotContain("alert:", screens[14]);
            Assert.Contains("alert: Rate app", screens[17]);
            Assert.Contains("I don't want to rate", screens[17]);
            Assert.Contains("browser: https://play.google.com/store/apps/details?id=com.example.studyapp", screens[18]);
            // Once the app is rated, a later game brings no alert.
            Assert.DoesNotContain("alert:", screens[21]);
        }
    }
}
