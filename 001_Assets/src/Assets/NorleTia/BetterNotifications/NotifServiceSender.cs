/*
 * A notification sender constructed from a NotifProjectParams value.
 */
namespace NorleTia.BetterNotifications {
    public class NotifServiceSender {
        public NotifServiceSender(NotifProjectParams projectParams) {
        }
    }
}
