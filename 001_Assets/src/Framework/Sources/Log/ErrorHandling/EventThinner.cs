/*
 * Per-tag rate limiter. CanOmit drops stored occurrences older than the window, then reports
 * whether at least count remain. With count 3 and seconds 60, the fourth event within a minute is
 * omitted.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace NorleTia.ErrorHandling
{
	public class EventThinner<TTag>
	{
		private readonly Dictionary<TTag, List<Stopwatch>> _events = new Dictionary<TTag, List<Stopwatch>>();
		private readonly int _count;
		private readonly double _seconds;

		public EventThinner(int count, double seconds)
		{
			_count = count;
			_seconds = seconds;
		}

		public bool IsShouldBeOmitted(TTag tag, bool autoRegister = true)
		{
			try
			{
				return CanOmit(tag);
			}
			finally
			{
				// Registered after the check, even when the event is omitted, so a steady stream
				// keeps its tag suppressed.
				if (autoRegister)
				{
					RegisterEvent(tag);
				}
			}
		}

		public bool CanOmit(TTag tag)
		{
			List<Stopwatch> events;
			if (!_events.TryGetValue(tag, out events))
			{
				return false;
			}

			events.RemoveAll(time => time.Elapsed.TotalSeconds >= _seconds);
			return events.Count >= _count;
		}

		public void RegisterEvent(TTag tag)
		{
			List<Stopwatch> events;
			if (!_events.TryGetValue(tag, out events))
			{
				events = new List<Stopwatch>();
				_events.Add(tag, events);
			}

			events.Add(Stopwatch.StartNew());
		}
	}
}
