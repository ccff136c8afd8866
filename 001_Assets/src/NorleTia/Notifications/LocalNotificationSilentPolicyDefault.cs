using System;

namespace NorleTia.Notifications
{
	/// <summary>
	/// Стандартная реализация ILocalNotificationSilentPolicy. Беззвучным признается уведомление, если планируется
	/// время выхода из игры за пределами игрового времени.
	/// <para />
	/// Игровое время - это время в промежутке от 7 до 21 часа.
	/// </summary>
	public class LocalNotificationSilentPolicyDefault : ILocalNotificationSilentPolicy
	{
		private const int DAY_START_HOUR = 7;
		private const int DAY_END_HOUR = 21;

		public LocalNotificationSilentPolicyDefault()
		{
			dayStartHour = DAY_START_HOUR;
			dayEndHour = DAY_END_HOUR;
		}

		/// <summary>
		/// Час начала игрового времени.
		/// </summary>
		/// <value>The day start hour.</value>
		public Int32 dayStartHour { get; set; }

		/// <summary>
		/// Час окончания игрового времени.
		/// </summary>
		/// <value>The day end hour.</value>
		public Int32 dayEndHour { get; set; }

#region ILocalNotificationSilentPolicy
		/// <summary>
		/// The window is [dayStartHour, dayEndHour): with 7 and 21, 06:59 and 21:00 are silent,
		/// 07:00 and 20:59 are not. It does not wrap midnight: if start exceeds end, every hour is
		/// silent.
		/// </summary>
		public Boolean
		IsNotificationShouldBeSilent(
			DateTime	when)
		{
			var hour = when.Hour;
			var isSilent = hour < dayStartHour || hour >= dayEndHour;
			return isSilent;
		}
#endregion

	}
}
