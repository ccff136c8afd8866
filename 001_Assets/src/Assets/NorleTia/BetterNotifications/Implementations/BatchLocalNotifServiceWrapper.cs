/*
 * Adapts a service that schedules one local notification at a time to the batch interface.
 * Start-reason queries, clearing and unscheduling pass straight through to the wrapped service.
 */
using System.Collections.Generic;
using NorleTia.Notifications;

namespace NorleTia.BetterNotifications {
    internal class BatchLocalNotifServiceWrapper : IBatchLocalNotifService, IBaseLocalNotificationService {
        private readonly ILocalNotificationService _wrapService;

        public BatchLocalNotifServiceWrapper(ILocalNotificationService wrapService) {
            _wrapService = wrapService;
        }

        public int startReasonNotificationId {
            get { return _wrapService.startReasonNotificationId; }
        }

        public void ClearStartReason() {
            _wrapService.ClearStartReason();
        }

        public void UnscheduleAll() {
            _wrapService.UnscheduleAll();
        }


        public void ScheduleAll(IList<LocalNotificationInfo> infos) {
            // A batch becomes one Schedule call on the wrapped service for each info in the list.
            infos.ForEach(_wrapService.Schedule);
        }
    }
}
