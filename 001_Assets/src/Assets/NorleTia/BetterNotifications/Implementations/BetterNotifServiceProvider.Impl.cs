/*
 * Builds the batch notification service for the notification controller by wrapping whatever
 * LocalNotificationServiceProvider returns. It is marked as never returning null.
 */
using NorleTia.Notifications.Platforms;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.BetterNotifications {
    internal static class BetterNotifServiceProvider {
        [NotNull]
        internal static IBatchLocalNotifService Provide(NotifServiceSender sender, NotifProjectParams projectParams) {
            var platform = Application.platform;
            var localNotificationService = LocalNotificationServiceProvider.Provide();
            return new BatchLocalNotifServiceWrapper(localNotificationService);
        }
    }
}
