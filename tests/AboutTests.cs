/*
 * Drives the launched app through the About page and through every page that has a banner. It
 * checks the store links, the purchase dialog and which ad unit each page's banner carries. It
 * also checks that a full-version flag, seeded in shared preferences before launch, removes every
 * banner. Screens are read by index: screen 0 is the start and screen n follows the nth command,
 * so "answer Allow" always gives screen 1.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Tests.Launcher;

namespace Tests
{
    public class AboutTests
    {
        /// <summary>
        /// A banner shows as this prefix followed by one of the two unit strings below, and the
        /// tests tell pages apart by which unit follows it.
        /// </summary>
        private const string Banner = "[ad slot SMART_BANNER ";
        private const string AppUnit = "ca-app-pub-0000000000000000/0000000000, 50 dp]";
        private const string PlaceholderUnit = "YOUR_ANDROID_AD_UNIT_ID, 50 dp]";

        /// <summary>
        /// Subjects, a new subject, the word list, a new word, the three modes, About.
        /// </summary>
        private static readonly string[] EveryPage = FrenchWords("bonjour", "goedendag", "merci", "dank je")
            .With("tap Nieuw", "back", "tap Start Card Flipping Mode", "back", "tap Start Memory Mode", "back", "tap Start Typing Mode", "back", "back", "tap About");

        [Fact]
        public void AboutOpensTheStorePagesAndThePurchasePage()
        {
            // Screens 3, 4 and 5 are the results of More apps, Rate app and Remove ads.
            var screens = Run(FreshData(), "answer Allow", "tap About", "tap More apps", "tap Rate app", "tap Remove ads");

            Assert.Contains("browser: https://play.google.com/store/apps/developer?id=com.example", screens[3]);
            Assert.Contains("browser: https://play.google.com/store/apps/details?id=com.example.studyapp", screens[4]);
            Assert.Contains("== Unlock Full Version (modal) ==", screens[5]);
        }

        [Fact]
        public void AnUnpaidPurchaseKeepsTheAds()
        {
            // Screen 3 is the purchase dialog, 4 the failed-purchase alert, 5 the screen after
            // dismissing it, and 6 the information page after Close.
            var screens = Run(FreshData(), "answer Allow", "tap About", "tap Remove ads", "tap Unlock", "answer OK", "tap Close");

            Assert.Contains("button Unlock full version for € 2,99", screens[3]);
            Assert.DoesNotContain("Restore purchase", screens[3]);
            Assert.Contains("alert: Purchase failed", screens[4]);
            Assert.Contains("The purchase did not succeed, so the ads stay.", screens[4]);
            Assert.Contains("== Information ==", screens[6]);
            Assert.Contains(Banner + PlaceholderUnit, screens[6]);
        }

        [Fact]
        public void EveryPageShowsItsBannerUntilTheFullVersionIsBought()
        {
            // Allow plus the 24 EveryPage commands gives 26 screens. Screen 1 is the subjects
            // list, 15 the word list after the second word is saved, 16 the new-word page, 18, 20
            // and 22 the card-flipping, memory and typing modes, and 25 About. The word list and
            // the first two modes carry the app unit; the others carry the placeholder unit.
            var screens = Run(FreshData(), new[] { "answer Allow" }.With(EveryPage));

            Assert.Contains(Banner + PlaceholderUnit, screens[1]);
            Assert.Contains(Banner + AppUnit, screens[15]);
            Assert.Contains(Banner + PlaceholderUnit, screens[16]);
            Assert.Contains(Banner + AppUnit, screens[18]);
            Assert.Contains(Banner + AppUnit, screens[20]);
            Assert.Contains(Banner + PlaceholderUnit, screens[22]);
            Assert.Contains(Banner + PlaceholderUnit, screens[25]);
            Assert.Contains("Limitation", screens[25]);
        }

        [Fact]
        public void TheBoughtFullVersionShowsNoAds()
        {
            var data = FreshData();
            // The flag is written before the launcher starts, into the same preferences file the
            // purchase service writes (see AndroidHeadTests), so the app reads the full version
            // from its first screen.
            Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
            File.WriteAllText(Path.Combine(data, "shared_prefs", "evroLia.xml"), "<map><int name=\"FullVersionIAPKey\" value=\"1\" /></map>");

            var screens = Run(data, new[] { "answer Allow" }.With(EveryPage));

            // Covers all 26 screens, the start screen included.
            Assert.All(screens, screen => Assert.DoesNotContain("[ad slot", screen));
            Assert.Contains("== Information ==", screens.Last());
            Assert.DoesNotContain("Limitation", screens.Last());
            Assert.DoesNotContain("Remove ads", screens.Last());
        }
    }
}
