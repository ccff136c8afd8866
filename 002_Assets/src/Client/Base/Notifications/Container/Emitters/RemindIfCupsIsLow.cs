/*
 * Schedules the "exp_is_low" notification at 2 hours and at 24 hours from now, but only when no
 * battle request is active and the profile has few cups.
 */
using System;
using NorleTia.Notifications;
using Main;

namespace Notifications.Emitters
{
    public class RemindIfCupsIsLow : BaseNotificationEmitter
    {
        public override string notificationType { get { return "exp_is_low"; } }
        private const long LOW_CUPS_VALUE = 20;
        
        public override void CreateNotificationEvent()
        {
            Reset();
            
            if(!IsConditionsAreMet()) return;
            
            Notification.UpdateNotificationTime(notificationType, 
                DateTime.Now.AddHours(2),
                DateTime.Now.AddHours(24));
        }
        
        private static bool IsConditionsAreMet()
        {
            var mc = Game.GetModel();

            if (mc.activeBattleRequest != null)
            {
                return false;
            }
            
            var profileController = mc.profileController;
            var cups = profileController.profile.cups;

            // The comparison is inclusive. With exactly 20 cups this emitter and
            // FreeChestNotifEmitter, which needs at least 20, both schedule.
            return cups <= LOW_CUPS_VALUE;
        }
    }
}
