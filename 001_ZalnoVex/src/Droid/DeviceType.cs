/*
 * Enum that tells phone devices apart from tablet devices.
 */
namespace ZalnoVex.Droid
{
    public enum DeviceType
    {
        Phone,
        Tablet
    }
}
