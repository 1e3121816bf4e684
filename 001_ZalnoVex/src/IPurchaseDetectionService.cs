/*
 * Contract to read and set the full-version purchase flag asynchronously.
 */
using System.Threading.Tasks;

namespace ZalnoVex
{
    public interface IPurchaseDetectionService
    {
        Task<bool> IsFullVersionPurchased();
        Task SetFullVersionsIsPurchased();
    }
}
