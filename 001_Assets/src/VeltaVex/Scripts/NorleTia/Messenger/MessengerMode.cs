/*
 * Two messenger modes, named for requiring a receiver or not.
 */
namespace NorleTia.Messenger
{
    public enum MessengerMode
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
