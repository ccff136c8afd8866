/*
 * A writable view of one slot in an EventSchedule's time array, which lets schedulers sort times
 * and shift them in place.
 */
using System;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Позволяет делать запросы к каждому времени в расписании(<see cref="T:NorleTia.Schedule.EventSchedule"/>)
	/// и его изменять при необходимости.
	/// </summary>
	public sealed class EventTime
	{
		private readonly int _index;
		private readonly DateTime[] _list;
		public EventTime(
			DateTime[]	list,
			int			index,
			bool		canBeRescheduled)
		{
			_list = list;
			_index = index;
			this.canBeRescheduled = canBeRescheduled;
		}

		public bool
		canBeRescheduled
		{
			get; private set;
		}

		public DateTime
		time
		{
			get { return _list[_index]; }
			set
			{
				if (!canBeRescheduled)
					throw new InvalidOperationException("[EventTime] set_time: cannot be rescheduled");

				// Writes into the shared array, so the owning schedule sees the new time.
				_list[_index] = value;
			}
		}

		public static int
		Compare(
			EventTime	a,
			EventTime	b)
		{
			// Orders by time, and is used by EventTimeList to sort.
			return DateTime.Compare(a.time, b.time);
		}
	}
}
