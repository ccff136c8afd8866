using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Синонимичен списку <see cref="T:List{EventSchedule}"/>, вот только его можно упорядочить, увидеть все сегменты равномерной
	/// временной разметки и все "временные сигнальные отметки" для каждого из кусков.
	/// </summary>
	public sealed class EventTimeList : IEnumerable<EventTime>
	{
		private readonly List<EventTime> _eventTimes;
		public EventTimeList(IEnumerable<EventSchedule> list)
		{
			// A schedule with n times yields n views over its own array, sharing its
			// canBeRescheduled flag. Sorted only here; later writes through EventTime do not
			// re-sort.
			_eventTimes = list
  			        .SelectMany(x => Enumerable.Range(0, x.eventTimes.Length), MakeFromEventScheduleHolder)
  			        .ToList();
			Sort();
		}

		public IEnumerator<EventTime> GetEnumerator()
		{
			return _eventTimes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		private static EventTime
		MakeFromEventScheduleHolder(
			EventSchedule	x,
			int				i)
		{
			return new EventTime(x.eventTimes, i, x.canBeRescheduled);
		}

		private void Sort()
		{
			_eventTimes.Sort(EventTime.Compare);
		}

	}
}
