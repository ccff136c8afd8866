/*
 * Data holder for a local notification: a type string, a numeric id, and title and message
 * templates. The constructor takes plain strings, so it relies on StringTemplate converting
 * implicitly from string.
 */
using NorleTia;
using Model.Notifications;

namespace Notifications
{
    public class LocalNotificationInfo : ILocalNotificationInfo
    {
        public LocalNotificationInfo(string type, int id, string title, string message)
        {
            this.id         = id;
            this.type       = type;
            this.title      = title;
            this.message    = message;
        }

        public string type { get; private set; }
        public int id { get; private set; }
        public StringTemplate title { get; private set; }
        public StringTemplate message { get; private set; }
    }
}
