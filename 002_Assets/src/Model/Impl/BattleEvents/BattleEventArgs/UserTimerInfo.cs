/*
 * Holds one user's timer: its state, the user id, the remaining and total time as floats, and a
 * speed-up flag. TimerInfo builds one of these per element of its "timers" array.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class UserTimerInfo : IUserTimerInfo
    {
        public UserTimerInfo([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            // The state falls back to TimerState.Disabled when absent, matching TimeIsUpInfo.
            state = obj.GetEnum("state", TimerState.Disabled);
            userId = obj.GetInt64("idUser");
            // "remain" feeds remaining and "total" feeds totalDuration; the payload names differ
            // from the property names.
            remaining = obj.GetFloat("remain");
            totalDuration = obj.GetFloat("total");
            // Read without an explicit default, unlike the isBot and isViewed flags elsewhere.
            isSpeedUp = obj.GetBoolean("isSpeedUp");
        }

        public TimerState state
        {
            get;
            private set;
        }

        public float totalDuration
        {
            get;
            private set;
        }

        public float remaining
        {
            get;
            private set;
        }

        public long userId
        {
            get;
            private set;
        }

        public bool isSpeedUp
        {
            get;
            private set;
        }
    }
}
