/*
 * Coordinates local notifications across app pauses. On pause it collects notifications from the
 * registered emitters, filters them, runs the scheduler over them, expands them into platform
 * notifications sorted by time, saves them for analytics and schedules them. On resume, and once
 * in the constructor, it reports the previous batch to analytics, clears the start reason and
 * unschedules everything. Collaborators come from a NotifHelperFactory, and a default factory is
 * created when none is given. Analytics and the filter are optional and are null-checked on each
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.Schedule;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.BetterNotifications {
    public class NotifController {
        private readonly List<IBaseNotificationEmitter> _emitters;

        [CanBeNull]
        private readonly NotifAnalyticsController _analytics;

        [CanBeNull]
        private readonly INotifFilter _filter;

        [NotNull]
        private readonly IBatchLocalNotifService _platformService;

        [NotNull]
        private readonly IScheduler _scheduler;

        [NotNull]
        private readonly IPauseTracker _pauseTracker;


        public NotifController([NotNull] NotifProjectParams projectParams, [CanBeNull] NotifHelperFactory factory = null) {
            if (factory == null) {
                factory = new NotifHelperFactory();
            }
            var sender = new NotifServiceSender(projectParams);

            _analytics = factory.CreateAnalyticsController(sender);
            _filter = factory.CreateFilter();
            _scheduler = factory.CreateScheduler();
            _emitters = new List<IBaseNotificationEmitter>();
            _pauseTracker = factory.CreatePauseTracker();
            _pauseTracker.Paused += OnPause;
            _platformService = BetterNotifServiceProvider.Provide(sender, projectParams);


            // Runs at startup so notifications left from the previous session are reported and
            // removed before a new batch is set.
            ClearNotificationsAnSendAnalytics();
        }

        public void RegisterEmitter(IBaseNotificationEmitter emitter) {
            _emitters.Add(emitter);
        }


        public void UnregisterEmitter(IBaseNotificationEmitter emitter) {
            _emitters.Remove(emitter);
        }

        /// <summary>
        /// Paused true schedules a new batch. False, meaning the app resumed, clears the batch and
        /// reports analytics.
        /// </summary>
        private void OnPause(bool pause) {
            EnableNotifications(pause);
        }

        private void EnableNotifications(bool value) {
            if (value) {
                SetNotifications();
            } else {
                ClearNotificationsAnSendAnalytics();
            }
        }

        private void ClearNotificationsAnSendAnalytics() {
            Log.Trace("[NotifController] ClearNotificationsAnSendAnalytics");
            if (_analytics != null) {
                // The start-reason id is read here, before ClearStartReason below resets it.
                _analytics.SendAnalytics(_platformService.startReasonNotificationId);
            }

            _platformService.ClearStartReason();
            _platformService.UnscheduleAll();
        }

        /// <summary>
        /// Time.time of the last SetNotifications run. The initial -1 can never equal Time.time, so
        /// the first call always proceeds.
        /// </summary>
        private float _lastTimeSet = -1;

        private void SetNotifications() {
            // A second call within the same frame, when Time.time has not advanced, returns early
            // so the same batch is not built and scheduled twice.
            if (Math.Abs(_lastTimeSet - Time.time) < float.Epsilon) {
                Log.Trace("[NotifController] Already set in this frame.");
                return;
            }

            _lastTimeSet = Time.time;

            var notifs = CreateNotifications();
            if (_filter != null) {
                notifs = _filter.Filter(notifs).ToList();
            }

            // When the filter removes everything, nothing is scheduled or saved. Any earlier
            // schedule was already cleared on resume.
            if (notifs.Count == 0) {
                Log.Trace("[NotifController] Empty set notifs list");
                return;
            }

            // The scheduler runs over the event schedules of all notifications together, before
            // they are expanded into platform notifications.
            ApplyScheduler(notifs);
            // Each NotifObject may yield several platform notifications, and the combined list is
            // sorted by fire time.
            var platformNotifObjs = notifs.SelectMany(x => x.GeneratePlatformNotifs()).OrderBy(x => x.when).ToList();

            NotificationDebug.Log(platformNotifObjs);

            if (_analytics != null) {
                // The batch is saved before it is scheduled, so the next resume reports exactly
                // this batch.
                _analytics.SaveNotifications(platformNotifObjs);
            }

            _platformService.ScheduleAll(platformNotifObjs);
        }

        private List<NotifObject> CreateNotifications() {
            var actualNotifs = new List<NotifObject>();
            // An emitter that throws is logged and skipped, so the other emitters still
            // contribute. Null or empty results add nothing.
            foreach (var emitter in _emitters) {
                try {
                    var o = emitter.GetActualNotifs();
                    if (o != null && o.Length > 0) {
                        actualNotifs.AddRange(o);
                    }
                } catch (Exception ex) {
                    Debug.LogException(ex);
                }
            }

            return actualNotifs;
        }

        private void ApplyScheduler(List<NotifObject> notifs) {
            // Every notification's eventSchedule goes into one list, so the scheduler works on the
            // whole batch at once.
            var eventTimeList = new EventTimeList(notifs.Select(x => x.eventSchedule));
            _scheduler.Schedule(eventTimeList);
        }
    }
}
