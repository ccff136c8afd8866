/*
 * Mutable record for one platform-level local notification: the item that is scheduled, saved to
 * JSON storage and reported to analytics.
 */
using System;
using JetBrains.Annotations;

namespace NorleTia.BetterNotifications {
    public sealed class LocalNotificationInfo {
        public LocalNotificationInfo() {
        }

        #region properties

        public int id { get; set; }
        public string title { get ; set; }
        public string message { get; set; }
        public DateTime when { get ; set; }
        public bool silent { get ; set; }

        /// <summary>
        /// Null means no expiry, which the JSON storage writes as the string "null".
        /// </summary>
        public DateTime? expires { get ; set; }
        #endregion


        /// <summary>
        /// Always save "userData" field in json. 
        /// </summary>
        public string userData { get ; set; }
    }
}
