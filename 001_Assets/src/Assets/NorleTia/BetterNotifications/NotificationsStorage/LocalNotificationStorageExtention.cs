/*
 * Clears a storage by saving an empty notification list over its contents.
 */
namespace NorleTia.BetterNotifications {
    public static class LocalNotificationStorageExtention {
        public static void ClearSavedNotifs(this ILocalNotificationStorage s) {
            s.SaveNotifications(new LocalNotificationInfo[0]);
        }
    }
}
