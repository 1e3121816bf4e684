/*
 * Holds a language name and two ISO codes, which the constructor takes in iso, name, iso3 order.
 */
namespace ZalnoVex.Models
{
    public class Language
    {
        public string ISO { get; set; }

        public string ISO3 { get; set; }

        public string Name { get; set; }

        public Language(string iso, string name, string iso3)
        {
            ISO = iso;
            Name = name;
            ISO3 = iso3;
        }
    }
}
