/*
 * Schedules the "timed_puzzle_opened" notification for when the puzzle controller reports that the
 * next timed puzzle unlocks.
 */
using System;
using NorleTia.Notifications;
using Main;
using Model.Puzzles;

namespace Notifications.Emitters
{
    public class TimedTrainingEmitter : BaseNotificationEmitter
    {
        public override string notificationType { get { return "timed_puzzle_opened"; } }

        public override void CreateNotificationEvent()
        {
            Reset();

            var time = GetTimeToNextTraining();
            if(!time.HasValue)
                return;

            Notification.UpdateNotificationTime(notificationType, time.Value);
        }

        /// <summary>
        /// Returns null, so nothing is scheduled, when the controller is not ready or reports zero
        /// or negative seconds. Otherwise it returns the current time plus that wait: 90 seconds
        /// gives a moment one and a half minutes from now.
        /// </summary>
        private static DateTime? GetTimeToNextTraining()
        {
            var mc = Game.GetModel();
            IPuzzleController controller = mc.profileController.puzzleController;
            if (!controller.isReady)
                return null;

            float seconds = controller.GetTimeToUnlockNext();
            if (seconds <= 0)
                return null;

            return DateTime.Now.AddSeconds(seconds);
        }
    }
}
