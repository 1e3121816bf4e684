/*
 * Maps between culture-style language codes, display names and three-letter country codes using
 * one static table, and matches those codes against the text-to-speech locales the device reports.
 * Name and code lookups scan the table in order and fall back to the "another" key or to "Another
 * language" when nothing matches. The locale methods branch by platform: iOS compares the locale's
 * language with the full code, while Android compares either three-letter countries or
 * "language-country" strings. HasIso3LanguageCodes picks between the two Android paths, and its
 * answer from the first locale is cached in _hasISO3Codes for later calls. The final table entry
 * also serves as the fallback shown first in the installed-language list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ZalnoVex.Models;
using Xamarin.Essentials;

namespace ZalnoVex
{
    public static class LanguageISOHelper
    {
        /// <summary>
        /// Public so callers can recognise the fallback; it is also the code of the last table
        /// entry, so looking it up by code yields "Another language".
        /// </summary>
        public const string AnotherLanguageKey = "another";
        /// <summary>
        /// Display name returned by every name lookup whose code has no entry.
        /// </summary>
        const string anotherLanguageValue = "Another language";
        /// <summary>
        /// Null until the first non-iOS call to HasIso3LanguageCodes, then holds that answer for
        /// the rest of the process; iOS never sets it.
        /// </summary>
        static bool? _hasISO3Codes = null;

        /// <summary>
        /// Each entry is code, display name and three-letter country code, where "" means none.
        /// Codes and names are looked up with exact ordinal matches, so their casing matters.
        /// Three-letter codes repeat across entries (CHE, BEL, CAN and others), so a country-based
        /// match can hit several entries. The "another" entry must stay last, because
        /// GetLanguageDisplayNamesForInstalledLocales reads it with LastOrDefault.
        /// </summary>
        static List<Language> Languages = new List<Language>()
        {
            new Language("af-ZA", "Afrikaans (South Africa)", "ZAF"),
            new Language("sq-AL", "Albanian (Albania)", "ALB"),
            new Language("ar-DZ", "Arabic (Algeria)", "DZA"),
            new Language("ar-BH", "Arabic (Bahrain)", "BHR"),
            new Language("ar-EG", "Arabic (Egypt)", "EGY"),
            new Language("ar-IQ", "Arabic (Iraq)", "IRQ"),
            new Language("ar-JO", "Arabic (Jordan)", "JOR"),
            new Language("ar-KW", "Arabic (Kuwait)", "KWT"),
            new Language("ar-LB", "Arabic (Lebanon)", "LBN"),
            new Language("ar-LY", "Arabic (Libya)", "LBY"),
            new Language("ar-MA", "Arabic (Morocco)", "MAR"),
            new Language("ar-OM", "Arabic (Oman)", "OMN"),
            new Language("ar-QA", "Arabic (Qatar)", "QAT"),
            new Language("ar-SA", "Arabic (Saudi Arabia)", "SAU"),
            new Language("ar-SY", "Arabic (Syria)", "SYR"),
            new Language("ar-TN", "Arabic (Tunisia)", "TUN"),
            new Language("ar-AE", "Arabic (United Arab Emirates)", "ARE"),
            new Language("ar-YE", "Arabic (Yemen)", "YEM"),
            new Language("hy-AM", "Armenian (Armenia)", "ARM"),
            new Language("Cy-az-AZ", "Azeri[Cyrillic] (Azerbaijan)", "AZE"),
            new Language("Lt-az-AZ", "Azeri[Latin] (Azerbaijan)", ""), // NO ISO3
            new Language("eu-ES", "Basque (Basque)", ""), // NO ISO3
            new Language("be-BY", "Belarusian (Belarus)", "BLR"),
            new Language("bg-BG", "Bulgarian (Bulgaria)", "BGR"),
            new Language("ca-ES", "Catalan (Catalan)", ""), // NO ISO3
            new Language("zh-CN", "Chinese (China)", "CHN"),
            new Language("zh-HK", "Chinese (Hong Kong SAR)", "HKG"),
            new Language("zh-MO", "Chinese (Macau SAR)",""), // NO ISO3
            new Language("zh-SG", "Chinese (Singapore)", "SGP"),
            new Language("zh-TW", "Chinese (Taiwan)", "TWN"),
            new Language("zh-CHS", "Chinese(Simplified)", ""), // NO ISO3
            new Language("zh-CHT", "Chinese(Traditional)", ""), // NO ISO3
            new Language("hr-HR", "Croatian (Croatia)", "HRV"),
            new Language("cs-CZ", "Czech (Czech Republic)", "CZE"),
            new Language("da-DK", "Danish (Denmark)", "DNK"),
            new Language("div-MV", "Dhivehi (Maldives)", "MDV"),
            new Language("nl-BE", "Dutch (Belgium)", "BEL"),
            new Language("nl-NL", "Dutch (The Netherlands)", "NLD"),
            new Language("en-AU", "English (Australia)", "AUS"),
            new Language("en-BZ", "English (Belize)", "BLZ"),
            new Language("en-CA", "English (Canada)", "CAN"),
            new Language("en-CB", "English (Caribbean)", ""),
            new Language("en-IE", "English (Ireland)", "IRL"),
            new Language("en-JM", "English (Jamaica)", "JAM"),
            new Language("en-NZ", "English (New Zealand)", "NZL"),
            new Language("en-PH", "English (Philippines)", "PHL"),
            new Language("en-ZA", "English (South Africa)", "ZAF"),
            new Language("en-TT", "English (Trinidad and Tobago)", "TTO"),
            new Language("en-GB", "English (United Kingdom)", "GBR"),
            new Language("en-US", "English (United States)", "USA"),
            new Language("en-ZW", "English (Zimbabwe)", "ZWE"),
            new Language("et-EE", "Estonian (Estonia)", "EST"),
            new Language("fo-FO", "Faroese (Faroe Islands)", "FRO"),
            new Language("fa-IR", "Farsi (Iran)", "IRN"),
            new Language("fi-FI", "Finnish (Finland)", "FIN"),
            new Language("fr-BE", "French (Belgium)", "BEL"),
            new Language("fr-CA", "French (Canada)", "CAN"),
            new Language("fr-FR", "French (France)", "FRA"),
            new Language("fr-LU", "French (Luxembourg)", "LUX"),
            new Language("fr-MC", "French (Monaco)", "MCO"),
            new Language("fr-CH", "French (Switzerland)", "CHE"),
            new Language("gl-ES", "Galician (Galician)", ""), // NO ISO3
            new Language("ka-GE", "Georgian (Georgia)", "GEO"),
            new Language("de-AT", "German (Austria)", "AUT"),
            new Language("de-DE", "German (Germany)", "DEU"),
            new Language("de-LI", "German (Liechtenstein)", "LIE"),
            new Language("de-LU", "German (Luxembourg)", "LUX"),
            new Language("de-CH", "German (Switzerland)", "CHE"),
            new Language("el-GR", "Greek (Greece)", "GRC"),
            new Language("gu-IN", "Gujarati (India)", ""), // NO ISO3
            new Language("he-IL", "Hebrew (Israel)", "ISR"),
            new Language("hi-IN", "Hindi (India)", "IND"),
            new Language("hu-HU", "Hungarian (Hungary)", "HUN"),
            new Language("is-IS", "Icelandic (Iceland)", "ISL"),
            new Language("id-ID", "Indonesian (Indonesia)", "IDN"),
            new Language("it-IT", "Italian (Italy)", "ITA"),
            new Language("it-CH", "Italian (Switzerland)", "CHE"),
            new Language("ja-JP", "Japanese (Japan)", "JPN"),
            new Language("kn-IN", "Kannada (India)", "" ), // NO ISO3
            new Language("kk-KZ", "Kazakh (Kazakhstan)", "KAZ"),
            new Language("kok-IN", "Konkani (India)", ""), // NO ISO3
            new Language("ko-KR", "Korean (Korea)", "KOR"),
            new Language("ky-KZ", "Kyrgyz (Kazakhstan)", "KAZ"),
            new Language("lv-LV", "Latvian (Latvia)", "LVA"),
            new Language("lt-LT", "Lithuanian (Lithuania)", "LTU"),
            new Language("mk-MK", "Macedonian(FYROM)", "MKD"),
            new Language("ms-BN", "Malay (Brunei)", "BRN"),
            new Language("ms-MY", "Malay (Malaysia)", "MYS"),
            new Language("mr-IN", "Marathi (India)", ""), // NO ISO3
            new Language("mn-MN", "Mongolian (Mongolia)", "MNG"),
            new Language("nb-NO", "Norwegian[Bokmål] (Norway)", "NOR"),
            new Language("nn-NO", "Norwegian[Nynorsk] (Norway)", ""), // NO ISO3
            new Language("pl-PL", "Polish (Poland)", "POL"),
            new Language("pt-BR", "Portuguese (Brazil)", "BRA"),
            new Language("pt-PT", "Portuguese (Portugal)", "PRT"),
            new Language("pa-IN", "Punjabi (India)", ""), // NO ISO3
            new Language("ro-RO", "Romanian (Romania)", "ROU"),
            new Language("ru-RU", "Russian (Russia)", "RUS"),
            new Language("sa-IN", "Sanskrit (India)", ""), // NO ISO3
            new Language("Cy-sr-SP", "Serbian(Cyrillic) (Serbia)", "SRB"),
            new Language("Lt-sr-SP", "Serbian[Latin] (Serbia)", ""), // NO ISO3
            new Language("sk-SK", "Slovak (Slovaki)", "SVK"),
            new Language("sl-SI", "Slovenian (Slovenia)", "SVN"),
            new Language("es-AR", "Spanish (Argentina)", "ARG"),
            new Language("es-BO", "Spanish (Bolivia)", "BOL"),
            new Language("es-CL", "Spanish (Chile)", "CHL"),
            new Language("es-CO", "Spanish (Colombia)", "COL"),
            new Language("es-CR", "Spanish (Costa Rica)", "CRI"),
            new Language("es-DO", "Spanish (Dominican Republic)", "DOM"),
            new Language("es-EC", "Spanish (Ecuador)", "ECU"),
            new Language("es-SV", "Spanish (El Salvador)", "SLV"),
            new Language("es-GT", "Spanish (Guatemala)", "GTM"),
            new Language("es-HN", "Spanish (Honduras)", "HND"),
            new Language("es-MX", "Spanish (Mexico)", "MEX"),
            new Language("es-NI", "Spanish (Nicaragua)", "NIC"),
            new Language("es-PA", "Spanish (Panama)", "PAN"),
            new Language("es-PY", "Spanish (Paraguay)", "PRY"),
            new Language("es-PE", "Spanish (Peru)", "PER"),
            new Language("es-PR", "Spanish (Puerto Rico)", "PRI"),
            new Language("es-ES", "Spanish (Spain)", "ESP"),
            new Language("es-UY", "Spanish (Uruguay)", "URY"),
            new Language("es-VE", "Spanish (Venezuela)", "VEN"),
            new Language("sw-KE", "Swahili (Kenya)", "KEN"),
            new Language("sv-FI", "Swedish (Finland)", "FIN"),
            new Language("sv-SE", "Swedish (Sweden)", "SWE"),
            new Language("syr-SY", "Syriac (Syria)", "SYR"),
            new Language("ta-IN", "Tamil (India)", ""), // NO ISO3
            new Language("tt-RU", "Tatar (Russia)", ""), // NO ISO3
            new Language("te-IN", "Telugu (India)", ""), // NO ISO3
            new Language("th-TH", "Thai (Thailand)", "THA"),
            new Language("tr-TR", "Turkish (Turkey)", "TUR"),
            new Language("uk-UA", "Ukrainian (Ukraine)", "UKR"),
            new Language("ur-PK", "Urdu (Pakistan)", "PAK"),
            new Language("Cy-uz-UZ", "Uzbek[Cyrillic] (Uzbekistan)", "UZB"),
            new Language("Lt-uz-UZ", "Uzbek[Latin] (Uzbekistan)", ""), // NO ISO3
            new Language("vi-VN", "Vietnamese (Vietnam)", "VNM"),
            new Language(AnotherLanguageKey, anotherLanguageValue, "")
        };

        /// <summary>
        /// Reverse lookup from an exact display name to its code, returning the first match or
        /// "another" when no name matches.
        /// </summary>
        public static string GetISOLanguageCodeForLanguageName(string languageName)
        {
            foreach (var language in Languages)
            {
                // string.Equals(string) is ordinal and case-sensitive, so "english (united
                // states)" falls through to the fallback.
                if (language.Name.Equals(languageName))
                {
                    return language.ISO;
                }
            }

            return AnotherLanguageKey;
        }



        /// <summary>
        /// Maps a code such as "en-GB" to "English (United Kingdom)" and returns "Another language"
        /// for an unknown, empty or "another" code.
        /// </summary>
        public static string GetLanguageNameForISOLanguageCode(string languageISOCode)
        {
            var result = string.Empty;
            // There is no break, so the whole table is scanned and the last matching entry wins.
            foreach (var language in Languages)
            {
                if (language.ISO.Equals(languageISOCode))
                {
                    result = language.Name;
                }
            }

            // An empty result means no entry matched, because every entry in the table has a
            // non-empty name.
            if (string.IsNullOrEmpty(result))
            {
                return anotherLanguageValue;
            }
            return result;
        }

        /// <summary>
        /// "German (Austria)" becomes "German". Only the first ")" after each "(" ends a removal,
        /// so a "(" with no ")" after it keeps its text.
        /// </summary>
        public static string GetLanguageNameWithoutCountryForISOLanguageCode(string languageISOCode)
        {
            // Starts empty so that an unknown code passes through RemoveBetween unchanged and
            // reaches the fallback.
            var result = string.Empty;
            foreach (var language in Languages)
            {
                if (language.ISO.Equals(languageISOCode))
                {
                    result = language.Name;
                }
            }

            // For "Chinese(Simplified)" the bracketed part goes and "Chinese" remains; names
            // without brackets are returned whole.
            result = RemoveBetween(result, "(", ")");

            if (string.IsNullOrEmpty(result))
            {
                return anotherLanguageValue;
            }
            return result;
        }

        /// <summary>
        /// Deletes everything between each startTag and the next endTag, lazily, then removes the
        /// "()" left behind with any space before it. Null or empty input is returned as is.
        /// </summary>
        static string RemoveBetween(string sourceString, string startTag, string endTag)
        {
            if (string.IsNullOrEmpty(sourceString))
                return sourceString;
            // Both tags are escaped because "(" and ")" are regex metacharacters; the lazy ".*?"
            // stops each match at the nearest end tag. For example, "a (b) c (d)" gives "a () c
            // ()".
            Regex regex = new Regex(string.Format("{0}(.*?){1}", Regex.Escape(startTag), Regex.Escape(endTag)),
                RegexOptions.Singleline);
            // " ()" is removed before "()" so that the space before a bracket goes with it. In the
            // other order, "German ()" would keep a trailing space.
            return regex.Replace(sourceString, startTag + endTag).Replace(" ()", "").Replace("()", "");
        }

        /// <summary>
        /// "French (Canada)" gives "French": the cut ends at "(" and the space before it is
        /// trimmed. A name with no "(" is returned whole.
        /// </summary>
        public static string GetShortenedLanguageNameForISOLanguageCode(string languageISOCode)
        {
            var result = string.Empty;
            // The initial 0 is never read; the value always comes from IndexOf below.
            var index = 0;
            foreach (var language in Languages)
            {
                if (language.ISO.Equals(languageISOCode))
                {
                    result = language.Name;
                }
            }

            if (string.IsNullOrEmpty(result))
            {
                return anotherLanguageValue;
            }

            index = result.IndexOf("(", StringComparison.Ordinal);
            // A "(" at position 0, or none at all (-1), leaves the name whole, so the cut only
            // happens when some text precedes the bracket.
            if (index > 0)
                return result.Substring(0, index).TrimEnd();
            return result;
        }

        /// <summary>
        /// Returns the device text-to-speech locale for a code such as "fr-FR". iOS compares the
        /// locale's language with the whole code. Android with three-letter codes compares the
        /// locale's country with the entry's ISO3 case-insensitively; an unknown code is compared
        /// as given. Otherwise it compares "language-country". With no match, the first locale.
        /// </summary>
        public static async Task<Locale> GetLocaleForISOLanguageCode(string languageISOCode)
        {
            // Each call queries the device again; the order of these locales decides which match
            // is returned first.
            var locales = await TextToSpeech.GetLocalesAsync();
            foreach (var locale in locales)
            {
                if (DeviceTypeHelper.IsIos)
                {
                    if (locale.Language.Equals(languageISOCode))
                    {
                        return locale;
                    }
                    continue;
                }

                // Awaited once per locale, but only the first non-iOS call queries the device,
                // because the answer is then cached.
                var hasISO3 = await HasIso3LanguageCodes();
                if (hasISO3)
                {
                    // ISO3 is "" for entries marked NO ISO3, so those codes only match a locale
                    // whose country is empty.
                    if (locale.Country.ToLower().Equals(GetISO3ForISO(languageISOCode).ToLower()))
                    {
                        return locale;
                    }
                    continue;
                }

                // On Android without three-letter countries, a locale with language "fr" and
                // country "FR" forms "fr-FR". A locale missing either part can't match and is
                // skipped.
                if (!string.IsNullOrEmpty(locale.Language) &&
                    !string.IsNullOrEmpty(locale.Country) &&
                    (locale.Language + "-" + locale.Country).Equals(languageISOCode))
                {
                    return locale;
                }
            }

            // Reached when no locale matched; with an empty locale list FirstOrDefault yields the
            // default value.
            return locales.FirstOrDefault();
        }

        /// <summary>
        /// Builds the sorted display names of table entries that match the device's text-to-speech
        /// locales, with "Another language" always first. Locales with an empty language are
        /// ignored, and any exception produces a list holding only that fallback.
        /// </summary>
        public static async Task<List<string>> GetLanguageDisplayNamesForInstalledLocales()
        {
            var result = new List<string>();

            try
            {
                var locales = await TextToSpeech.GetLocalesAsync();
                foreach (var locale in locales)
                {
                    if (!string.IsNullOrEmpty(locale.Language))
                    {
                        // iOS checks the locale's language against the full table code, as in
                        // GetLocaleForISOLanguageCode.
                        if (DeviceTypeHelper.IsIos)
                        {
                            foreach (var language in Languages)
                            {
                                if (locale.Language.Equals(language.ISO))
                                {
                                    result.Add(language.Name);
                                }
                            }
                        }
                        else if (DeviceTypeHelper.IsAndroid)
                        {
                            var hasISO3 = await HasIso3LanguageCodes();
                            if (hasISO3)
                            {
                                foreach (var language in Languages)
                                {
                                    // Matching is by country alone, so one locale can add several
                                    // names. For example, country "che" adds French, German and
                                    // Italian (Switzerland). Entries with "" match a locale whose
                                    // country is empty.
                                    if (locale.Country.ToLower().Equals(language.ISO3.ToLower()))
                                    {
                                        result.Add(language.Name);
                                    }
                                }
                            }
                            else
                            {
                                foreach (var language in Languages)
                                {
                                    // The same "language-country" form as in
                                    // GetLocaleForISOLanguageCode, compared ordinally with each
                                    // table code.
                                    if ((locale.Language + "-" + locale.Country).Equals(language.ISO))
                                    {
                                        result.Add(language.Name);
                                    }
                                }
                            }
                        }
                    }
                }

                // Sorted before the fallback is inserted, so "Another language" stays at index 0
                // whatever its alphabetical place.
                result.Sort((x, y) => string.Compare(x, y));
                // Takes the name of the last table entry, which is the "another" one as long as it
                // stays at the end.
                result.Insert(0, Languages.LastOrDefault().Name);

                // Distinct keeps the first occurrence of each name in order, so repeats from
                // overlapping country matches collapse and the fallback stays first.
                return result.Distinct().ToList();
            }
            catch (Exception ex)
            {
                // The failure is reported as an analytics event, and the method returns a usable
                // list instead of rethrowing.
                AnalyticsHelper.TrackEvent(AnalyticsHelper.CategoryException, ex.ToString());
                result.Clear();
                // Names added before the failure are cleared, leaving the fallback as the only
                // item.
                result.Insert(0, Languages.LastOrDefault().Name);
                return result;
            }
        }

        /// <summary>
        /// Tells whether the device reports three-letter country codes, judged from the first
        /// text-to-speech locale alone.
        /// </summary>
        public static async Task<bool> HasIso3LanguageCodes()
        {
            var result = false;

            // iOS answers false at once, without querying locales or touching the cache.
            if (DeviceTypeHelper.IsIos) return false;

            if (_hasISO3Codes.HasValue)
            {
                return _hasISO3Codes.Value;
            }

            // A first locale with country "USA" gives true and one with "US" gives false. If
            // GetLocalesAsync returns null, the null-conditional chain yields null, and null == 3
            // is false.
            result = (await TextToSpeech.GetLocalesAsync())?.FirstOrDefault().Country?.Length == 3;
            // The answer is cached with no reset, so later locale changes do not alter it.
            _hasISO3Codes = result;

            return result;
        }

        /// <summary>
        /// For example "de-AT" gives "AUT" and "ca-ES" gives "". A code that is not in the table is
        /// returned unchanged.
        /// </summary>
        public static string GetISO3ForISO(string isoCode)
        {
            foreach (var language in Languages)
            {
                if (language.ISO.Equals(isoCode))
                {
                    return language.ISO3;
                }
            }
            // The unchanged code then reaches the country comparison in
            // GetLocaleForISOLanguageCode as given.
            return isoCode;
        }
    }
}
