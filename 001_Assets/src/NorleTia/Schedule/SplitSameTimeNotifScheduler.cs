using System;

namespace NorleTia.Schedule
{
    /// <summary>
    /// Распределяет уведомления, назначенные на близкое время: каждое последующее перепланируемое уведомление
    /// смещается так, чтобы между ним и предыдущим был промежуток не меньше заданного числа минут.
    /// </summary>
    public class SplitSameTimeNotifScheduler : IScheduler
    {
        private readonly TimeSpan _minGapBetweenNotifs;

        public SplitSameTimeNotifScheduler(int minGapInMinutes)
        {
            _minGapBetweenNotifs = TimeSpan.FromMinutes(minGapInMinutes);
        }

        /// <summary>
        /// Walks the sorted list keeping the previous time; starting at now minus the gap lets the
        /// first event stay at now or later. Gap 15 min, now 10:00: 9:50 becomes 10:00, 10:05
        /// stays, 10:10 becomes 10:20. Exact events never move but still count as previous.
        /// </summary>
        public void Schedule(EventTimeList eventTimeList)
        {
            var firstGapTime = DateTime.Now - _minGapBetweenNotifs;
            foreach (var st in eventTimeList)
            {
                if (st.canBeRescheduled)
                {
                    var gap = st.time - firstGapTime;
                    if (gap < _minGapBetweenNotifs)
                    {
                        var newTime = firstGapTime + _minGapBetweenNotifs;
                        st.time = newTime;
                    }
                }

                firstGapTime = st.time;
            }
        }
    }
}
