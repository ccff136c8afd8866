/*
 * Parses the "timers" array into one UserTimerInfo per element, keeping the array's order. A
 * missing field throws rather than producing an empty array.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.BattleEventArgs
{
    public class TimerInfo : ITimerInfo
    {
        public TimerInfo([NotNull] IObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            var timersArray = obj.GetArray("timers");
            if (timersArray == null)
                throw new ArgumentException("Field 'timers' not found", "obj");

            // Each element's own null check in UserTimerInfo runs during this parse.
            timers = timersArray.ParseAsArray(x => new UserTimerInfo(x));
        }
        #region ITimerInfo Members

        public IUserTimerInfo[] timers
        {
            get;
            private set;
        }

        #endregion
    }
}
