/*
 * A local notification: type string, numeric id, and title and message templates.
 */
namespace Model.Notifications
{
    public interface ILocalNotificationInfo
    {
        string type { get; }
        int id { get; }
        StringTemplate title { get; }
        StringTemplate message { get; }
    }
}
