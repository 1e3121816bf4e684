/*
 * SQLite row for a named subject with a from and to language ISO code; LanguageFromTo is
 * display-only and not stored.
 */
using SQLite;

namespace ZalnoVex
{
    public class Subject
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull]
        public string Name { get; set; }

        public string FromLanguageISOCode { get; set; }

        public string ToLanguageISOCode { get; set; }

        [Ignore]
        public string LanguageFromTo { get; set; }
    }
}
