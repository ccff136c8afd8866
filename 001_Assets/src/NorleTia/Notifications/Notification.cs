/*
 * Keeps a static registry of named notification descriptions, each with an optional schedule, an
 * optional expiry and its own context, plus one global context shared by all of them. Update
 * methods create entries on demand through GetNotification. ApplyScheduler wraps every schedule's
 * time array in an EventTimeList, so a scheduler rewrites those times in place. SetNotifications
 * then hands each remaining time to ISetNotification together with the merged context. Call
 * ApplyScheduler first if shifted times should reach SetNotifications.
 */
using System;
using System.Collections.Generic;
using NorleTia.Schedule;

namespace NorleTia.Notifications 
{
	/// <summary>
	/// Мета-описание нотификаций, задуманное, чтобы хранить список уведомлений с тем или иным условием.
	/// Примером может быть список локальных уведомлений, где условием является открытие приложения через два часа 
	/// после того, как игрок вышел из приложения.
	/// </summary>
	public sealed class Notification
	{
		/// <summary>
		/// Entries are created lazily by GetNotification and removed only by DeleteNotification or
		/// Clear.
		/// </summary>
		private static readonly Dictionary<string,Notification>
			_notifications = new Dictionary<string, Notification>();

		/// <summary>
		/// Merged under each notification's own context, so a per-notification key with the same
		/// name wins.
		/// </summary>
		private static readonly Dictionary<string, object>
			_context = new Dictionary<string, object>();

		private string name{get;set;}

		private Dictionary<string, object> context{ get; set; }

		private DateTime? expiresOn{ get; set; }

		public EventSchedule eventSchedule{ get; set; }

		/// <summary>
		/// Позволяет применять дополнительный фильтр на этапе SetLocalNotifications.
		/// </summary>
		/// <value>The filter.</value>
		public static INotificationFilter	filter { get; set; }

		/// <summary>
		/// Устанавливает уведомления, описанные в рамках переданного контракта.
		/// </summary>
		public static void
		SetNotifications(
			ISetNotification	setNotification)
		{
			var allNotifs = _notifications.Values as IEnumerable<Notification>;

			if (filter != null)
				allNotifs = filter.Filter(allNotifs);

			SetNotificationsCore(allNotifs, setNotification);
		}

		public static void
		ApplyScheduler(
			IScheduler	scheduler)
		{
			var allNotifications = new List<Notification>(_notifications.Values);
			var list = new List<EventSchedule>();
			foreach (var notif in allNotifications)
				if (notif.eventSchedule != null)
					list.Add(notif.eventSchedule);

			// The EventTime items reference the schedules' own arrays, so the scheduler's writes
			// change each notification's eventSchedule directly.
			var holder = new EventTimeList(list);

			scheduler.Schedule(holder);
		}

		public static void Clear()
		{
			// The static filter is not reset here.
			_notifications.Clear();
			_context.Clear();
		}

		public static void
		UpdateGlobalContext(
			string	key,
			object	value)
		{
			_context[key] = value;
		}

		public static void
		DeleteNotificationGlobalContextKey(
			string	key)
		{
			_context.Remove(key);
		}

		public static void
		DeleteNotification(
			string	name)
		{
			_notifications.Remove(name);
		}

		public static void
		UpdateNotificationExpireTime(
			string		name,
			DateTime	expiresOn)
		{
			var notif = GetNotification(name);
			// An unknown name gets registered with no schedule; SetNotifications skips it until a
			// time is set.
			notif.expiresOn = expiresOn;
		}

		public static void
		UpdateNotificationTime(
			string		name,
			DateTime	when)
		{
			var notif = GetNotification(name);
			notif.eventSchedule = new EventSchedule(when);
		}

		public static void
		UpdateNotificationTime(
			string		name,
			DateTime	startTime,
			Int32		eventsCount,
			TimeSpan	period)
		{
			var notif = GetNotification(name);
			// For example, startTime 10:00, period 2h and 3 events give 10:00, 12:00 and 14:00.
			notif.eventSchedule = new EventSchedule(startTime, period, eventsCount);
		}

		public static void
		UpdateNotificationTime(
					string		name,
			params	DateTime[]	when)
		{
			var notif = GetNotification(name);
			// EventSchedule keeps the array it receives, so a scheduler later writes into a
			// caller-supplied array.
			notif.eventSchedule = new EventSchedule(when);
		}

		public static void
		UpdateNotificationExactTime(
			string		name,
			DateTime	when)
		{
			var notif = GetNotification(name);
			// With canBeRescheduled false, both schedulers leave these times unchanged, and the
			// EventTime.time setter throws for them.
			notif.eventSchedule = new EventSchedule(when) { canBeRescheduled = false };
		}

		public static void
		UpdateNotificationExactTime(
					string		name,
			params	DateTime[]	when)
		{
			var notif = GetNotification(name);
			notif.eventSchedule = new EventSchedule(when) { canBeRescheduled = false };
		}

		public static void
		UnscheduleNotification(
			string	name)
		{
			var notif = GetNotification(name);
			// The entry and its context stay; with no schedule, SetNotifications skips it.
			notif.eventSchedule = null;
			notif.expiresOn = null;
		}

		public static void
		UpdateNotificationContext(
			string	name,
			string	key,
			object	value)
		{
			var temp = new Dictionary<string, object>(1);
			temp[key] = value;
			UpdateNotificationContext(name, temp);
		}

		public static void
		UpdateNotificationContext(
			string						name,
			Dictionary<string, object>	context)
		{
			var	notification = GetNotification(name);
			// If the notification has no context yet, MergeContext returns the passed dictionary
			// itself, so later changes to it by the caller stay visible.
			notification.context = MergeContext(notification.context, context);
		}

		public static void
		DeleteNotificationContextKey(
			string	name,
			string	key)
		{
			Notification notif;
			// Unlike the update methods, this does not create a missing entry.
			if (!_notifications.TryGetValue(name, out notif))
				return;

			if (notif.context != null)
				notif.context.Remove(key);
		}

		private static Notification
		GetNotification(
			string	name)
		{
			Notification notification;
			if (_notifications.TryGetValue(name, out notification))
				return notification;

			_notifications[name] = notification = new Notification() {name = name};
			return notification;
		}

		private static void
		SetNotificationsCore(
			IEnumerable<Notification>	allNotifs,
			ISetNotification			setNotification)
		{
			foreach (var notif in allNotifs)
			{
				if (notif.eventSchedule == null)
					continue;

				// Merged once per notification rather than once per time.
				var		context = MergeContext(_context, notif.context);
				DateTime	time;
				foreach (var t in notif.eventSchedule.eventTimes)
				{
					time = t;

					// Only times strictly after the expiry are dropped. With expiry 12:00, the
					// times 11:00 and 12:00 are set and 13:00 is skipped.
					if (notif.expiresOn != null && notif.expiresOn.Value < time)
						continue;

					setNotification.SetNotification(notif.name, time, notif.expiresOn, context);
				}
			}
		}

		private static Dictionary<string, object>
		MergeContext(
			Dictionary<string, object>	old,
			Dictionary<string, object>	fresh)
		{
			if (old == null && fresh == null)
				return null;
			// When one side is null, the other is returned as the same instance, not a copy.
			if (old == null || fresh == null)
				return old == null ? fresh : old;

			// Builds a new dictionary so that neither input is modified.
			var result = new Dictionary<string, object>(old);
			foreach (var kvp in fresh)
				result[kvp.Key] = kvp.Value;

			return result;
		}
	}
}
