/*
 * Maps a SQLite table row storing one string value per unique string key.
 */
using SQLite;

namespace ZalnoVex
{
    public class Setting
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
