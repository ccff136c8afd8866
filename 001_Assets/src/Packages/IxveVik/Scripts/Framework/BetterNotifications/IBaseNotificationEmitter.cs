/*
 * Source that returns the notification objects it currently considers relevant.
 */
namespace NorleTia.BetterNotifications
{
    public interface IBaseNotificationEmitter
    {
        NotifObject[] GetActualNotifs();
    }
}
