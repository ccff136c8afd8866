/*
 * Supplies NotifController's collaborators and can be subclassed to replace any of them. By
 * default there is no filter and no analytics. An analytics controller and its JSON storage are
 * created only when CreateAnalytics is overridden to return an instance.
 */
using System;
using NorleTia.Notifications;
using NorleTia.Schedule;
using NorleTia.Utils;
using JetBrains.Annotations;

namespace NorleTia.BetterNotifications {
    public class NotifHelperFactory {
        public virtual IScheduler CreateScheduler() {
            // Schedulers are added in this order. First, any time earlier than ten seconds from
            // now is remapped. Then a NightShift remap is applied. Finally,
            // SplitSameTimeNotifScheduler is applied.
            var plan = new CompositionOfSchedulers();
            plan.Add(new EventTimeRemapper(ShiftTimeFromNowTo10Seconds));
            plan.Add(new EventTimeRemapper(new NightShift(22d, 9d, 30d, null).MoveTimeToNextMorning));
            plan.Add(new SplitSameTimeNotifScheduler(3));
            return plan;
        }

        internal NotifAnalyticsController CreateAnalyticsController(NotifServiceSender sender) {
            var analytics = CreateAnalytics(sender);
            if (analytics == null) {
                // A null result leaves NotifController with no analytics, so it skips every
                // analytics step.
                return null;
            }

            return new NotifAnalyticsController(analytics: analytics, storage: CreateStorage());
        }

        public virtual INotifFilter CreateFilter() {
            return null;
        }

        public virtual IPauseTracker CreatePauseTracker() {
            return new DefaultPauseTracker();
        }

        protected virtual INotifAnalytics CreateAnalytics(NotifServiceSender sender) {
            return null;
        }

        protected virtual ILocalNotificationStorage CreateStorage() {
            return new LocalNotificationJsonStorage("better_localNotifications.json");
        }

        private static DateTime ShiftTimeFromNowTo10Seconds(DateTime t) {
            // Any time earlier than now plus ten seconds becomes exactly now plus ten seconds. For
            // example, a time already passed moves to now+10s, while a time an hour ahead is kept.
            var t10Sec = DateTime.Now.AddSeconds(10.0);
            return t < t10Sec ? t10Sec : t;
        }
    }
}
