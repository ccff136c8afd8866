using System.Collections.Generic;

namespace NorleTia.Notifications
{
    public interface IInteractionWithNotificationsAnalytics
    {
        /// <summary>
        /// Отправляем список всех пуш нотификейшенов, которые показал пользователю</br>
        /// Например, если можно было нажать на кнопки, на которые попал пользователь
        /// </summary>
        void ReportLocalNotificationShowed(IList<INotificationInfo> allNotifs);

        /// <summary>
        /// Local responses pass the full notification info. Push responses carry only the
        /// start-reason id.
        /// </summary>
        void RespondToLocalNotification(INotificationInfo localNotification);
        void RespondToPushNotification(int startReasonNotificationId);

        /// <summary>
        /// Запускаем игру не через пуш и не через локал, даже не нажав на нотифику
        /// </summary>
        void DidNotRespondOnNotification();
    }
}
