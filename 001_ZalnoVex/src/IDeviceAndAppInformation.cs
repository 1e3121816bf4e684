/*
 * Contract for platform code to report OS and app versions and notch presence.
 */
namespace ZalnoVex
{
    public interface IDeviceAndAppInformation
    {
        bool IsIos10point3OrHigher { get; }
        string OperationSystemVersionNumber { get; }
        string AppVersionNumber { get; }
        bool HasNotch { get; }
    }
}
