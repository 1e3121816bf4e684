/*
 * Three-way result of a purchase check: true, false or error.
 */
namespace ZalnoVex
{
    public enum PurchasedBeforeState
    {
        True,
        False,
        Error
    }
}
