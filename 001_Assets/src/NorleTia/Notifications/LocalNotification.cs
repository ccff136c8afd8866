using System;
using System.Collections.Generic;
using NorleTia.BetterNotifications;
using NorleTia.Data;
using NorleTia.Notifications.Platforms;
using NorleTia.Text;

namespace NorleTia.Notifications
{
	/// <summary>
	/// Описывает отдельное локальное уведомление.
	/// <para />
	/// Данные в обьекте доступны на чтение, однако, если какое-то значение требует изменения, нужно назначить новое.
	/// Это сделано для того, чтобы пользовательский код был явно различим, ибо некторые его методы вовлечены в платформозависимый код.
	/// </summary>
	public sealed class LocalNotification : IInfo
	{
		/// <summary>
		/// Синтезаторы платформозависимого кода. Установка производится в момент запуска.
		/// </summary>
		private static INotificationAnalytics _analytics;
		/// <summary>
		/// Set only by Initialize; every static API below except isAvailable and
		/// startReasonNotificationId dereferences _service or _storage without checking.
		/// </summary>
		private static ILocalNotificationService _service;
		private static ILocalNotificationStorage _storage;
		private static ILocalNotificationSilentPolicy _silentPolicy;

		/// <summary>
		/// Field initializers run before the constructor body, so _userData already exists when
		/// UserData is built over it.
		/// </summary>
		public LocalNotification(Int32 id, String message)
		{
			this.id = id;
			this.message = message;
			UserData = new InfoStorage(_userData);
		}

		public LocalNotification()
		{
			UserData = new InfoStorage(_userData);
		}

		/// <summary>
		/// Service, storage and analytics are required; a null silent policy falls back to
		/// LocalNotificationSilentPolicyDefault. Calling this again replaces all four but keeps the
		/// cached _listAll, so a new storage is read only if the list was never loaded.
		/// </summary>
		internal static void
		Initialize(
			ILocalNotificationService		service,
			ILocalNotificationStorage		storage,
			INotificationAnalytics			analytics,
			ILocalNotificationSilentPolicy	silentPolicy = null)
		{
			if (service == null)
				throw new ArgumentNullException("service");

			if (storage == null)
				throw new ArgumentNullException("storage");

			if (analytics == null)
				throw new ArgumentNullException("analytics");

			_service = service;
			_storage = storage;
			_analytics = analytics;
			_silentPolicy = silentPolicy;

			if (_silentPolicy == null)
				_silentPolicy = new LocalNotificationSilentPolicyDefault();
		}

		/// <summary>
		/// On an unsupported platform Provide throws InvalidOperationException before anything is
		/// assigned, leaving isAvailable false.
		/// </summary>
		public static void
		Initialize(
			ILocalNotificationStorage		storage,
			INotificationAnalytics			analytics,
			ILocalNotificationSilentPolicy	silentPolicy = null)
		{
			Initialize(LocalNotificationServiceProvider.Provide(), storage, analytics, silentPolicy);
		}

		public static Boolean isAvailable
		{
			get { return _service != null; }
		}

		/// <summary>
		/// Идентификатор данного уведомления. При установке нового старое будет удалено из системы.
		/// Идентификатор сохраняется и используется для анализа того, как открылось приложение: из lеды, как обычно или через уведомление.
		/// </summary>
		/// <value>The identifier.</value>
		public Int32 id { get; set; }
		/// <summary>
		/// Заголовок уведомления.
		/// </summary>
		public String title;
		/// <summary>
		/// Сообщение уведомления.
		/// </summary>
		public String message;
		/// <summary>
		/// Адрес изображения уведомления на сервере
		/// </summary>
		public String imageUrl;
		/// <summary>
		/// Время показа.
		/// </summary>
		/// 
		public DateTime when;
		/// <summary>
		/// Беззвучное ли уведомление.
		/// </summary>
		public Boolean? silent;
		/// <summary>
		/// Интервал времени повтора.
		/// </summary>
		public TimeSpan? period;
		/// <summary>
		/// Каждое уведомление может быть помечено любой строкой. Эта строка будет передана в аналитику в момент события.
		/// </summary>
		public string	tag;
		/// <summary>
		/// Момент времени, после которого уведомление должно быть проигнорировано. Это срабатывает в случае, если
		/// приложение не было запущено до этого момента.
		/// </summary>
		public DateTime?	expirationTime;

		/// <summary>
		/// Пользовательские данные (например, биллинг презентации).
		/// </summary>
		public readonly InfoStorage UserData;

		/// <summary>
		/// silent and period are written only when they have a value, so Restore can check Contains
		/// and bring back null instead of false or zero. User data is written only when non-empty.
		/// </summary>
		public void Store(IInfoStorage storage)
		{
			storage.SetNotDefaultValue("Id", id);
			storage.SetNotDefaultValue("Title", title);
			storage.SetNotDefaultValue("Message", message);
			storage.SetNotDefaultValue("Image", imageUrl);
			storage.SetNotDefaultValue("When", when);
			if (silent != null)
				storage.SetNotDefaultValue(SilentKey, silent.Value);
			if (period != null)
				storage.SetNotDefaultValue(PeriodKey, period.Value);
			storage.SetNotDefaultValue(TagKey, tag);

			if (_userData.Count   >   0)
				_userData.Store("UserData", storage);
		}

		/// <summary>
		/// Key names must match Store. TagKey holds the literal "LocalizationKey", so changing
		/// either constant makes already saved lists unreadable for that field.
		/// </summary>
		public void Restore(IInfoStorage storage)
		{
			id = storage.GetInt32("Id");
			title = storage.GetString("Title");
			message = storage.GetString("Message");
			imageUrl = storage.GetString("Image", string.Empty);
			when = storage.GetDateTime("When");
			// Reset first so a reused instance does not keep a value the stored entry lacks.
			silent = null;
			if (storage.Contains(SilentKey))
				silent = storage.GetBoolean(SilentKey);
			period = null;
			if (storage.Contains(PeriodKey))
				period = storage.GetTimeSpan(PeriodKey);
			tag = storage.GetString(TagKey);

			_userData.Restore("UserData", storage);
		}

#region Operators
		/// <summary>
		/// Identity is the id alone: two notifications with the same id are equal whatever their
		/// time or text. List.Remove in Shedule relies on this.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ((obj as LocalNotification) == null)
				return false;

			return this.id == ((LocalNotification)obj).id;
		}

		public override int GetHashCode()
		{
			return this.id;
		}
#endregion
#region API
		/// <summary>
		/// Запланировать выдачу данного уведомления. Дублирующие идентификаторы будут удалены из очереди системных уведомлений.
		/// </summary>
		/// <param name="notif">Notification.</param>
		public static void Shedule(LocalNotification notif)
		{
			// Drops the first stored entry with the same id, so rescheduling an id replaces it
			// instead of adding a duplicate.
			Notifications.Remove(notif);

			var silent = isSilent(notif);

			// The "after" value is negative when the time is already past.
			if (notif.period == null)
				Log.Write(TAG, "Shedule: #{0} at {2} (after {3}): '{1}' image='{4}' silent: {5}", notif.id, notif.message.UnProcess(), notif.when, notif.when - DateTime.Now, notif.imageUrl, silent);
			else
				Log.Write(TAG, "Shedule: #{0} at {2} (after {3} with period {4}): '{1}'  image='{5}' silent: {6}", notif.id, notif.message.UnProcess(), notif.when, notif.when - DateTime.Now, notif.period.Value, notif.imageUrl, silent);

			// Only these fields reach the platform; imageUrl, period, tag and UserData stay in the
			// stored list.
			var info = new LocalNotificationInfo
			{
				id = notif.id,
				title = notif.title,
				message = notif.message,
				when = notif.when,
				silent = silent,
				expires = notif.expirationTime
			};

			_service.Schedule(info);

			// The list is updated and saved only after the platform call returns; if Schedule
			// throws, the old entry is already gone from the list.
			Notifications.Add(notif);
			SaveList();
		}

		private static bool
		isSilent(
			LocalNotification	notif)
		{
			// An explicit silent value wins; otherwise the policy decides from the planned hour.
			return notif.silent ?? _silentPolicy.IsNotificationShouldBeSilent(notif.when);
		}

		/// <summary>
		/// Ищет запланированное уведомление с переданным идентификатором.
		/// </summary>
		/// <returns>The <see cref="LocalNotification"/> if found, else null.</returns>
		/// <param name="id">Identifier.</param>
		public static LocalNotification FindScheduled(int id)
		{
			foreach(var n in Notifications)
				if (n.id == id)
					return n;

			return null;
		}

		/// <summary>
		/// Тег для извещения LocalNotificationService в текущей сессии.
		/// </summary>
		/// <value>The start reason notification identifier.</value>
		public static int startReasonNotificationId
		{
			// -1 means no start reason, and is also returned before Initialize.
			get { return _service != null ? _service.startReasonNotificationId : -1; }
		}

		private class NotificationShowed : INotificationInfo
		{
			public Int32 id { get; set; }
			public String tag { get; set; }
			public Int32 secondsFromNotificationShowed { get; set; }
			public String	message { get; set; }
			public String	title { get; set; }
		}

		/// <summary>
		/// Seconds are positive for times already past: due 10:00, read at 10:05, gives 300; due
		/// 10:10 gives -300. Negative start ids are reported as null.
		/// </summary>
		private static void UpdateAnalytics(INotificationAnalytics analytics, int startReasonNotificationId)
		{
			Log.Write(TAG, "UpdateAnalytics: start reason id - {0}", startReasonNotificationId);
			var sinfos = new List<INotificationInfo>();
			var currentTime = DateTime.Now;
			foreach (var n in GetSheduledNotifications())
			{
				sinfos.Add(new NotificationShowed
				{
					id = n.id,
					tag = n.tag,
					message = n.message,
					title = n.title,
					secondsFromNotificationShowed = (int)(currentTime - n.when).TotalSeconds
				});
			}

			int? actualStartReasonNotificationId = startReasonNotificationId < 0 ? (int?)null : startReasonNotificationId;
			analytics.ReportNotificationsStatiscics(sinfos, actualStartReasonNotificationId);
		}

		/// <summary>
		/// Удаляет все запланированные уведомления. Также убирает показанные, но не открывщиеся уведомления. Аналитиктику избавляет от копии выданных уведомлений. Вызывается перед началом работы аналитики и приложения в целом.
		/// </summary>
		public static void UnsheduleAndSendAnalytics()
		{
			Log.Write(TAG, "UnsheduleAndSendAnalytics");

			// Must run before UnscheduleAll, which clears both the start reason and the list this
			// report is built from.
			UpdateAnalytics(_analytics, startReasonNotificationId);

			UnscheduleAll();
		}

		public static void UnscheduleAll()
		{
			Log.Write(TAG, "UnscheduleAll");
			_service.ClearStartReason();
			_service.UnscheduleAll();
			Notifications.Clear();
			SaveList();
		}

		/// <summary>
		/// Список запланированных уведомлений. Только те уведомления, о которых неизвестно: закрылись оно по тапу или
		/// показались в виде уведомления в статус баре. Эта функцию стоит вызывать дважды для различных целей.
		/// В первый раз, когда не искали запущено ли приложение: по тапу или обычно. Так можно увидеть, какие уведомления
		/// были показаны посредством статус бара. Второй раз - после определения запуска: по тапу или обычно. Так можно
		/// понять, какие уведомления скрыты.
		/// </summary>
		/// <returns>The shedules notifications.</returns>
		public static IEnumerable<LocalNotification> GetSheduledNotifications()
		{
			// Yields from the live list, so scheduling or unscheduling while enumerating makes the
			// enumerator throw InvalidOperationException.
			foreach(var n in Notifications)
				yield return n;
		}

#endregion

#region Utilities
		/// <summary>
		/// Loaded from _storage on first access and cached for the rest of the process; requires
		/// Initialize first.
		/// </summary>
		private static List<LocalNotification> Notifications
		{
			get
			{
				if (_listAll != null)
					return _listAll;

				_listAll = _storage.Restore();
				return _listAll;
			}
		}

		private static void SaveList()
		{
			_storage.Store(Notifications);
		}
#endregion

#region Constants
		private const string TAG = "LocalNotification";
		private const string PeriodKey = "Period";
		private const string SilentKey = "Silent";
		private const string TagKey = "LocalizationKey";
#endregion

#region Fields
		private Dictionary<String, String>	 _userData = new Dictionary<String, String>();
		private static List<LocalNotification>		 _listAll;
#endregion
	}
}
