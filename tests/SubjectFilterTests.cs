/*
 * Checks the search of SubjectListViewModel in process: two subjects are saved straight to the
 * database, and the view model's Subjects are read after SearchText is set.
 */
using System;
using System.Linq;
using Android;
using Xunit;
using ZalnoVex;

namespace Tests
{
    public class SubjectFilterTests
    {
        [Fact]
        public void TheSearchMatchesPartOfTheNameInAnyCaseAndEmptyShowsAll()
        {
            InProcessDevice.StartApp();
            // A random 8-character tag keeps these names apart from subjects saved by other runs
            // in the same database, so the filtered list can be matched exactly.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var name in new[] { "Verbs " + tag, "Food " + tag })
                DatabaseHelper.Instance().SaveSubject(new Subject { Name = name, FromLanguageISOCode = "fr-FR", ToLanguageISOCode = "nl-NL" }).Wait();
            var viewModel = Device.Run(() => new SubjectListViewModel());
            InProcessDevice.Settle();

            var found = Device.Run(() =>
            {
                // Upper case on purpose: the match ignores case, and an empty text below gives
                // every subject.
                viewModel.SearchText = "VERBS " + tag.ToUpperInvariant();
                return viewModel.Subjects.Select(s => s.Name).ToList();
            });
            var all = Device.Run(() =>
            {
                viewModel.SearchText = string.Empty;
                return viewModel.Subjects.Select(s => s.Name).ToList();
            });

            Assert.Equal(new[] { "Verbs " + tag }, found);
            Assert.Contains("Food " + tag, all);
            Assert.Contains("Verbs " + tag, all);
        }
    }
}
