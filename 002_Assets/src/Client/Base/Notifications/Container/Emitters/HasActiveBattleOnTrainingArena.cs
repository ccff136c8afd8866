/*
 * Schedules the "has_active_battle" notification while the model holds an active battle request on
 * arena id 1. Any other arena, or no request, leaves the notification deleted by Reset.
 */
using System;
using NorleTia.Notifications;
using Main;

namespace Notifications.Emitters
{
    public class HasActiveBattleOnTrainingArena : BaseNotificationEmitter
    {
        public override string notificationType { get { return "has_active_battle"; } }

        public override void CreateNotificationEvent()
        {
            Reset();
            
            if(!IsConditionsAreMet()) return;
            
            // Two times are passed: 120 minutes from now and 23.5 hours from now, since AddDays(1)
            // is followed by AddHours(-0.5).
            Notification.UpdateNotificationTime(notificationType, 
                DateTime.Now.AddMinutes(120),
                DateTime.Now.AddDays(1).AddHours(-0.5));
            
            // The expiry is 24 hours ahead, half an hour after the later scheduled time.
            Notification.UpdateNotificationExpireTime(notificationType, DateTime.Now.AddDays(1));
        }

        private const int TRAINING_ARENA_ID = 1;

        private static bool IsConditionsAreMet()
        {
            var mc = Game.GetModel();
            var activeBattleInfo = mc.activeBattleRequest;
            if(activeBattleInfo == null)
                return false;

            if (activeBattleInfo.activeBattleInfo.arena.id == TRAINING_ARENA_ID)
                return true;
            
            return false;
        }
    }
}
