/*
 * Turns one notification text and its schedule into platform notifications. GeneratePlatformNotifs
 * asks NotifGlobalContext for a context merged with this object's own, stops if the text does not
 * apply, and otherwise yields one notification per scheduled time, all with the text's id.
 */
using System.Collections.Generic;
using NorleTia.Schedule;

namespace NorleTia.BetterNotifications {
    /// <summary>
    /// A notification text to show at the times of its schedule.
    /// </summary>
    public class NotifObject {
        private readonly NotificationText _text;
        private readonly Dictionary<string, object> _context;

        public NotifObject(NotificationText text, EventSchedule eventSchedule, Dictionary<string, object> context = null) {
            _text = text;
            _context = context;
            this.eventSchedule = eventSchedule;
        }

        public EventSchedule eventSchedule { get; private set; }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. Each enumeration
        /// builds the context again, so title and message reflect the context at that moment.
        /// </summary>
        public IEnumerable<LocalNotificationInfo> GeneratePlatformNotifs() {
            var context = NotifGlobalContext.GetMergedContext(_context);
            if (!_text.CanApply(context)) {
                yield break;
            }

            foreach (var when in eventSchedule.eventTimes) {
                yield return new LocalNotificationInfo {
                    id = _text.id,
                    title = _text.title.ToString(context),
                    message = _text.message.ToString(context),
                    when = when
                };
            }
        }
    }
}
