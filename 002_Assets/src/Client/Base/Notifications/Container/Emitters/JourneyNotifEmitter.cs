/*
 * Schedules the "journey_not_finished" notification at 30 minutes and at 24 hours from now
 * whenever the profile's journeyStepId is nonzero.
 */
using System;
using NorleTia.Notifications;
using Main;

namespace Notifications.Emitters
{
    public class JourneyNotifEmitter : BaseNotificationEmitter
    {
        public override string notificationType { get { return "journey_not_finished"; } }
        
        public override void CreateNotificationEvent()
        {
            Reset();
            
            if(!IsConditionsAreMet()) return;
            
            Notification.UpdateNotificationTime(notificationType, 
                DateTime.Now.AddMinutes(30),
                DateTime.Now.AddHours(24));
        }
        
        /// <summary>
        /// A journeyStepId of 0 returns false, and then nothing is scheduled.
        /// </summary>
        private static bool IsConditionsAreMet()
        {
            var mc = Game.GetModel();
            return mc.profileController.profile.journeyStepId != 0;
        }
    }
}
