/*
 * Assembly-internal base for local notification services: the start-reason notification id,
 * clearing it, and unscheduling all notifications.
 */
namespace NorleTia.Notifications
{
    interface IBaseLocalNotificationService
    {
        int startReasonNotificationId { get; }
        void ClearStartReason();
        void UnscheduleAll();
    }
}
