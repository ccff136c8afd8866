/*
 * Schedules the "time_chest" notification for the soonest time that an active chest outside the
 * free slots finishes. For example, chests with 5 minutes and 2 hours left give a notification in
 * 5 minutes.
 */
using System;
using System.Linq;
using NorleTia.Notifications;
using Main;
using Model.Chest;
using Model.Events;

namespace Notifications.Emitters
{
    public class TimeChestNotifEmitter : BaseNotificationEmitter
    {
        public override string notificationType { get { return "time_chest"; } }

        public override void CreateNotificationEvent()
        {
            Reset();
            var times = Main.Game.GetModel().eventManager
                .GetEvents<IChestInSlot>(x => x.IsActive() && !FreeChestNotifEmitter.FreeChestSlots.Contains(x.slotIndex))
                .Select(x => x.remaining)
                .ToList();

            // No qualifying chest means no notification. The check also keeps Min from running on
            // an empty list, where it would throw.
            if (times.Count == 0)
                return;
            
            var result = times.Min();
            
            Notification.UpdateNotificationTime(notificationType, DateTime.Now.Add(result));
        }
    }
}
