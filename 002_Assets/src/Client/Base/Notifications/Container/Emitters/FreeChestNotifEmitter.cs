/*
 * Schedules the "free_chest" notification for when the chests in slots 5 and 6 have finished, but
 * only for profiles with at least 20 cups.
 */
using System;
using System.Linq;
using NorleTia.Notifications;
using Main;
using Model.Chest;
using Model.Events;
using UnityEngine;

namespace Notifications.Emitters
{
    public class FreeChestNotifEmitter : BaseNotificationEmitter
    {
        public override string notificationType { get { return "free_chest"; } }
        
        /// <summary>
        /// Public because TimeChestNotifEmitter leaves these slots out, so each chest slot is
        /// handled by one of the two emitters.
        /// </summary>
        public static readonly int[] FreeChestSlots = { 5, 6 };
        private static readonly TimeSpan[] DefaultTime = {TimeSpan.FromSeconds(10)};
        private const long LOW_CUPS_VALUE = 20;

        private static bool IsCupsAmountIsGoodForNotif()
        {
            var mc = Game.GetModel();
            var profileController = mc.profileController;
            var cups = profileController.profile.cups;

            return cups >= LOW_CUPS_VALUE;
        }

        public override void CreateNotificationEvent()
        {
            Reset();
            
            if(!IsCupsAmountIsGoodForNotif()) return;
            
            // DefaultTime is appended, so Max never sees an empty sequence and the delay is never
            // under 10 seconds. For example, timers of 3 and 45 minutes give 45 minutes, and no
            // chests in these slots give 10 seconds.
            var chestTimpers = Main.Game.GetModel().eventManager
                .GetEvents<IChestInSlot>(x => FreeChestSlots.Contains(x.slotIndex))
                .Select(x => x.remaining)
                .Concat(DefaultTime);

            var result = chestTimpers.Max();
            
            Notification.UpdateNotificationTime(notificationType, DateTime.Now.Add(result));
        }
    }
}
