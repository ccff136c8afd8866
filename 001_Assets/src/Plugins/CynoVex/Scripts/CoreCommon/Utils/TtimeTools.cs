/*
 * Date helpers for clamping and for finding a given hour of day just before or just after a
 * moment.
 */
using System;

namespace NorleTia
{
	public static class TimeTools
	{
		public static DateTime Clamp(DateTime value, DateTime min, DateTime max)
		{
			if (value < min)
				value = min;
			if (value > max)
				value = max;
			return value;
		}

		/// <summary>
		/// Uses today's hour unless it lies after value, then yesterday's: value 10:00 with hours
		/// 20 gives the previous day at 20:00.
		/// </summary>
		public static DateTime GetLastEvening(DateTime value, double hours)
		{
			var result = value.Date.AddHours(hours);
			return result > value ? result.AddDays(-1) : result;
		}

		/// <summary>
		/// Mirror case: value 10:00 with hours 8 gives the next day at 08:00; an exact match
		/// returns value.
		/// </summary>
		public static DateTime GetNextMorning(DateTime value, double hours)
		{
			var result = value.Date.AddHours(hours);
			return result < value ? result.AddDays(1) : result;
		}
	}
}
