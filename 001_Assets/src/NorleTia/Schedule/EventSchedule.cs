using System;
using JetBrains.Annotations;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Содержит в себе коллекцию временных отметок сигнализующих о планировании уведомлений.
	/// </summary>
	public class EventSchedule
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="T:NorleTia.Schedule.EventSchedule"/>.
		/// </summary>
		/// <param name="when">Время сигнальной отметки.</param>
		public EventSchedule(DateTime when)
		{
			// Every constructor starts the schedule as reschedulable.
			canBeRescheduled = true;
			eventTimes = new[] { when };
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="T:NorleTia.Schedule.EventSchedule"/>.
		/// </summary>
		/// <param name="when">Лист временных сигнальных отметок.</param>
		public EventSchedule([NotNull] params DateTime[] when)
		{
			if (when == null)
				throw new ArgumentNullException("when");

			canBeRescheduled = true;
			// The array is kept, not copied, so later edits by the caller change eventTimes. An
			// empty array gives a schedule with no marks.
			eventTimes = when;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="T:NorleTia.Schedule.EventSchedule"/> призванный
		/// сигнализировать о равномерно размеченном куске времени с определенным шагом и количеством отметок.
		/// </summary>
		/// <param name="startTime">Время первой сигнальной отметки куска времени.</param>
		/// <param name="period">Временной интервал между сигнальными отметками.</param>
		/// <param name="eventsCount">Количество сигнальных отметок.</param>
		public EventSchedule(DateTime startTime, TimeSpan period, int eventsCount)
		{
			// Zero is allowed and yields an empty schedule.
			if (eventsCount < 0)
				throw new ArgumentOutOfRangeException("eventsCount");

			canBeRescheduled = true;
			var time = startTime;
			eventTimes = new DateTime[eventsCount];
			// Example: start 10:00, period 15 min, count 3 gives 10:00, 10:15, 10:30. A negative
			// period produces descending times.
			for (var i = 0; i != eventsCount; ++i)
			{
				eventTimes[i] = time;
				time += period;
			}
		}

		public DateTime[] eventTimes { get; private set; }

		/// <summary>
		/// Определяет, можно ли перепланировать данное расписание.
		/// </summary>
		/// <value><c>true</c> if reschedule; otherwise, <c>false</c>.</value> 
		public bool canBeRescheduled { get; set; }
	}
}
