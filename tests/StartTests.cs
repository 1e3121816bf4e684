/*
 * Checks the app's first start through Launcher: the storage permission request, what allowing and
 * denying lead to, and how a command that names a missing picker item is reported while the run
 * goes on.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void OnAFreshDeviceTheAppAsksForStoragePermission()
        {
            var screens = Launcher.Run(Launcher.FreshData());

            Assert.Contains("== Storage permission ==", screens[0]);
            Assert.Contains("permission: Allow the app to access photos, media and files", screens[0]);
        }

        [Fact]
        public void AllowingShowsTheSubjectsAndTheNextStartGoesStraightThere()
        {
            var data = Launcher.FreshData();

            // Both runs use one data folder, so the answer given in the first carries over to the
            // second start.
            var first = Launcher.Run(data, "answer Allow");
            var second = Launcher.Run(data);

            Assert.Contains("== Subjects ==", first[1]);
            Assert.Contains("== Subjects ==", second[0]);
            Assert.DoesNotContain("permission:", second[0]);
        }

        [Fact]
        public void DenyingExplainsWhyAndAsksAgain()
        {
            // The second denial brings the explanation alert, and OK leads to the request again.
            var screens = Launcher.Run(Launcher.FreshData(), "answer Deny", "answer Deny", "answer OK");

            Assert.Contains("alert: Storage Permission Denied", screens[2]);
            Assert.Contains("permission: Allow the app", screens[3]);
            Assert.Contains("== Storage permission ==", screens[3]);
        }

        [Fact]
        public void AMistypedCommandShowsWhatWentWrongAndTheSessionGoesOn()
        {
            var screens = Launcher.Run(Launcher.FreshData(), "answer Allow", "tap Nieuw", "pick 2 Dutch", "pick 2 Dutch (The Netherlands)");

            // Picker items must match in full: "Dutch" fails with a "!!" line listing the items,
            // the form stays shown, and the exact name then works.
            Assert.Matches(@"!! no item Dutch; the picker holds: .*Dutch \(The Netherlands\)", screens[3]);
            Assert.Contains("== New subject ==", screens[3]);
            Assert.Matches(@"\[2\] picker .*: Dutch \(The Netherlands\)", screens[4]);
        }
    }
}
