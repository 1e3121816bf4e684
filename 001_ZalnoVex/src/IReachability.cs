/*
 * Contract for platform code to report whether a network connection exists.
 */
namespace ZalnoVex
{
    public interface IReachability
    {
        bool IsConnected();
    }
}
