using System;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Модифицирует события, соответственно их смещая. Не компенсирует наложения.
	/// </summary>
	public class EventTimeRemapper : IScheduler
	{
		private readonly Func<DateTime, DateTime> _remapTime;

		/// <summary>
		/// Класс позволяет модифицировать список уведомлений с помощью переконфигурирования момента времени каждого уведомления функцией remapTime.
		/// </summary>
		public EventTimeRemapper(Func<DateTime, DateTime> remapTime)
		{
			if (remapTime == null)
				throw new ArgumentNullException("remapTime");

			_remapTime = remapTime;
		}

		/// <summary>
		/// Exact times are left alone. Each remap is applied as it comes, with no re-sort and no
		/// check for events that now coincide.
		/// </summary>
		public void Schedule(EventTimeList eventTimeList)
		{
			foreach (var et in eventTimeList)
			{
				if (!et.canBeRescheduled)
					continue;

				et.time = _remapTime(et.time);
			}
		}
	}
}
