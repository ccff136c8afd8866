/*
 * Writes one trace entry listing the scheduled notifications. Each entry gives the title, fire
 * time, time left from now and message, plus the expiry when it is set.
 */
using System.Collections.Generic;
using System.Text;

namespace NorleTia.BetterNotifications {
    static internal class NotificationDebug {
        internal static void Log(List<LocalNotificationInfo> notifs) {
            var sb = new StringBuilder();
            var startPoint = System.DateTime.Now;
            foreach (var n in notifs) {
                // The time left is negative for a notification that is already due.
                var dt = n.when - System.DateTime.Now;
                if (!n.expires.HasValue) {
                    sb.AppendFormat("{0,20} at {1,10} after {2,10}\n{3}\n", n.title, n.when, dt, n.message);
                } else {
                    sb.AppendFormat("{0,20} at {1,10} after {2,10} expiresOn {4,10}\n{3}\n", n.title, n.when, dt, n.message, n.expires.Value);
                }
            }

            NorleTia.Log.Trace(sb.ToString());
        }
    }
}
