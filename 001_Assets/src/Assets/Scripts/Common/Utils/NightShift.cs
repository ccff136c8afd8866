/*
 * Decides whether a scheduled time should be moved to a morning value. Times earlier than now plus
 * notAffectedMin minutes are returned unchanged. Otherwise the time is replaced by
 * TimeTools.GetNextMorning's result only when it lies strictly between that result and
 * TimeTools.GetLastEvening's result. The defaults are hours 23 and 7 and 30 minutes, and the
 * source of the current time can be replaced for tests.
 */
using System;
using Random = UnityEngine.Random;

namespace NorleTia.Utils
{
	public class NightShift
	{
		private const double NIGHT_START_DEF = 23;
		private const double NIGHT_END_DEF = 7;
		private const double NOT_AFFECTED_MIN_DEF = 30;

		private readonly double _nightStart;
		private readonly double _nightEnd;
		private readonly double _notAffectedMin;
		private readonly Func<DateTime> _getNow;

		public NightShift(double nightStart = NIGHT_START_DEF, double nightEnd = NIGHT_END_DEF, double notAffectedMin = NOT_AFFECTED_MIN_DEF, Func<DateTime> getNowOverride = null) {
			_nightStart = nightStart;
			_nightEnd = nightEnd;
			_notAffectedMin = notAffectedMin;
			_getNow = getNowOverride ?? GetNotDef;
		}

		public DateTime MoveTimeToNextMorning(DateTime time) {
			// With the defaults, a time at or after now plus 30 minutes is checked against the
			// night window; anything earlier is kept as is.
			var minTime = _getNow().AddMinutes(_notAffectedMin);

			if (time < minTime)
				return time;

			var nextMorning = TimeTools.GetNextMorning(time, _nightEnd);
			var nextEvening = TimeTools.GetLastEvening(nextMorning, _nightStart);

			// Both bounds are strict, so a time exactly at the evening or the morning boundary is
			// not moved.
			if (time > nextEvening && time < nextMorning)
				return nextMorning;

			return time;
		}

		private static DateTime GetNotDef() {
			return DateTime.Now;
		}
	}
}
