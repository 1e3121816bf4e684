/*
 * Checks LanguageISOHelper's conversions between language names, region codes such as fr-FR and
 * three-letter codes. It also checks the fallback for unknown languages and the lookups of the
 * device's installed voices. The pure mappings need no device. The voice lookups run on the
 * started device's thread and return tasks, which are read with Result.
 */
using System.Linq;
using Android;
using Xunit;
using ZalnoVex;

namespace Tests
{
    public class LanguageISOHelperTests
    {
        [Fact]
        public void NamesAndCodesMapBothWays()
        {
            Assert.Equal("fr-FR", LanguageISOHelper.GetISOLanguageCodeForLanguageName("French (France)"));
            Assert.Equal("Dutch (The Netherlands)", LanguageISOHelper.GetLanguageNameForISOLanguageCode("nl-NL"));
            // The shortened name and the name without a country both drop the region, so fr-CA
            // gives "French" and de-AT gives "German".
            Assert.Equal("French", LanguageISOHelper.GetShortenedLanguageNameForISOLanguageCode("fr-CA"));
            Assert.Equal("German", LanguageISOHelper.GetLanguageNameWithoutCountryForISOLanguageCode("de-AT"));
            Assert.Equal("FRA", LanguageISOHelper.GetISO3ForISO("fr-FR"));
        }

        [Fact]
        public void UnknownLanguagesAreAnotherLanguage()
        {
            // An unknown name maps to AnotherLanguageKey, and both that key and any unknown code
            // map back to "Another language".
            Assert.Equal(LanguageISOHelper.AnotherLanguageKey, LanguageISOHelper.GetISOLanguageCodeForLanguageName("Klingon"));
            Assert.Equal("Another language", LanguageISOHelper.GetLanguageNameForISOLanguageCode("xx-XX"));
            Assert.Equal("Another language", LanguageISOHelper.GetShortenedLanguageNameForISOLanguageCode(LanguageISOHelper.AnotherLanguageKey));
            Assert.Equal("Another language", LanguageISOHelper.GetLanguageNameWithoutCountryForISOLanguageCode("xx-XX"));
            // An unknown code has no three-letter form and comes back unchanged.
            Assert.Equal("xx-XX", LanguageISOHelper.GetISO3ForISO("xx-XX"));
        }

        [Fact]
        public void TheDeviceVoicesAreFoundByCode()
        {
            InProcessDevice.StartApp();

            // Device.Run hands back the helper's task, and Result then blocks the test thread, not
            // the device thread.
            var locale = Device.Run(() => LanguageISOHelper.GetLocaleForISOLanguageCode("fr-FR")).Result;
            var names = Device.Run(() => LanguageISOHelper.GetLanguageDisplayNamesForInstalledLocales()).Result;

            Assert.Equal(("fr", "FR"), (locale.Language, locale.Country));
            // No voice speaks Chinese(Simplified), so the first of the device's voices is given.
            Assert.NotNull(Device.Run(() => LanguageISOHelper.GetLocaleForISOLanguageCode("zh-CHS")).Result);
            // The list starts with "Another language", followed by the installed locales' names,
            // sorted by the current culture and with no repeats.
            Assert.Equal("Another language", names[0]);
            Assert.Contains("Dutch (The Netherlands)", names);
            Assert.Equal(names.Skip(1).OrderBy(n => n, System.StringComparer.CurrentCulture), names.Skip(1));
            Assert.Equal(names.Distinct(), names);
        }
    }
}
