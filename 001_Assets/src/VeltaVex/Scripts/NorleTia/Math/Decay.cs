/*
 * Half-life decay: the remaining fraction is 0.5 raised to elapsed minutes over half-life minutes,
 * so two half-lives give 0.25.
 */
using System;

namespace NorleTia
{
	[Obsolete]
	public sealed class Decay
	{
		public DateTime startTime { get; set; }

		public TimeSpan halfLife { get; set; }

		/// <summary>
		/// Return value 0..1
		/// </summary>
		public double GetRemainingFraction(DateTime when)
		{
			var elapsed = (when - startTime).TotalMinutes;
			var halfLifeAsMinutes = halfLife.TotalMinutes;
			var x = Math.Pow(0.5, elapsed / halfLifeAsMinutes);
			return x;
		}
	}
}
