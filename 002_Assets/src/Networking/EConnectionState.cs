/*
 * Connection states; Undefined is value 0 and so the default.
 */
namespace Networking
{
    public enum EConnectionState
    {
        Undefined,
        Connected,
        Warning,
        Error
    }
}
