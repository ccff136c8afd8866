using System;

namespace NorleTia.Schedule
{
	/// <summary>
	/// Шедулер предоставляет движку планирования уведомлений средства планирования уведомлений. 
	/// Изменяет временные интервалы между уведомлениями так, чтобы близко расположенные уведомления
	/// были распределены по времени равномерно.
	/// </summary>
	[Obsolete("Consider using SplitSameTimeNotifScheduler")]
	public class Scheduler : SplitSameTimeNotifScheduler
	{
		/// <summary>
		/// Инициализирует экземпляр планировщика.
		/// </summary>
		public Scheduler(double baseIntervalMinutes = 15, double forgetHalfTimeMinutes = 15)
			: base((int)baseIntervalMinutes)
		{
		}

		/// <summary>
		/// The constructor passes only baseIntervalMinutes to the base, truncated to whole minutes:
		/// 15.9 gives a 15-minute gap.
		/// </summary>
		public DateTime minimumTime { get; set; }

		public TimeSpan	period { get; set; }

		public int maxinumEventsInPeriod { get; set; }
	}
}
