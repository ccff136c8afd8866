/*
 * Base for emitters that each own one notification type. Constructing an emitter registers it with
 * the NotificationsInitializer singleton. Unregister removes it there, deletes its scheduled
 * notification and then runs OnUnregister. Subclasses call Reset first in CreateNotificationEvent
 * so that a new schedule replaces the old one.
 */
using NorleTia.Notifications;
using Main;

namespace Notifications
{
    public abstract class BaseNotificationEmitter
    {
        public abstract string notificationType { get; }

        public abstract void CreateNotificationEvent();

        protected BaseNotificationEmitter()
        {
            Register();
        }

        public void Unregister()
        {
            ResourceSingletonBehaviour<NotificationsInitializer>.instance.UnregisterEmitter(this);
            Reset();
            OnUnregister();
        }

        protected void Reset()
        {
            Notification.DeleteNotification(notificationType);
        }

        protected virtual void OnUnregister() {}

        private void Register()
        {
            ResourceSingletonBehaviour<NotificationsInitializer>.instance.RegisterEmitter(this);
        }
    }
}
