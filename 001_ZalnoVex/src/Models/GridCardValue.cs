/*
 * Pairs a numeric identifier with the text shown on a grid card.
 */
namespace ZalnoVex.Models
{
    public class GridCardValue
    {
        public int Identifier { get; set; }

        public string Text { get; set; }
    }
}
