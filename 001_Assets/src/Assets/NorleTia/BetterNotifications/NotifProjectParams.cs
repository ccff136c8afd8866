/*
 * An empty parameter type that NotifServiceSender takes when constructed.
 */
namespace NorleTia.BetterNotifications {
    public class NotifProjectParams {
    }
}
