/*
 * Schedules Android local notifications by passing the fields of a LocalNotificationInfo to a
 * static Java method in a fixed argument order. Title and message go as UTF-8 bytes, and the
 * message first passes through emoji processing. The fire time is sent as a delay relative to now
 * and the expiry as milliseconds after the fire time. The start-reason id is read from native code
 * on each access. UnscheduleAll cancels every alarm.
 */
using NorleTia.BetterNotifications;
using UnityEngine;
using System;
using System.Text;

namespace NorleTia.Notifications.Platforms.Android
{
	internal class LocalNotificationService : ILocalNotificationService
	{
		private const string CLASS = "com.ixvevik.unity.Notifications";
		private const string SCHEDULE_METHOD = "SetAlarmNotification";
		private const string GET_START_REASON_NOTIFICATION_ID_METHOD = "getStartReasonNotificationId";
		private const string CANCEL_ALARM_NOTIFICATION_METHOD = "CancelAlarmNotification";
		private const string CANCEL_ALARM_NOTIFICATION_ALL_METHOD = "CancelAlarmNotificationsAll";

		private readonly AndroidJavaClass _notificationsClass = new AndroidJavaClass(CLASS);
		/// <summary>
		/// One shared empty array is passed as the final argument, so no array is allocated per
		/// call.
		/// </summary>
		private static readonly byte[] EmptyArrayBytes = new byte[0];

		private int GetStartReasonNotificationIdNative()
		{
			return _notificationsClass.CallStatic<int>(GET_START_REASON_NOTIFICATION_ID_METHOD);
		}

		public void Schedule(BetterNotifications.LocalNotificationInfo info)
		{
			int id = info.id;
			string title = info.title;
			string message = info.message;
			DateTime when = info.when;
			bool silent = info.silent;
			DateTime? expires = info.expires;

			// заглушка, потому что в нативном коде пока 1 иконка
			int iconId = 0;
			long alarmRepeatIntervalMillisOrZero = 0;
			message = Text.Emoji.Process(message);
			Log.Trace("Schedule for Android {0}", id);
			
			var encoding = Encoding.UTF8;
			
			// The argument order and types must match the Java method's signature exactly, or the
			// call fails at runtime.
			_notificationsClass.CallStatic(SCHEDULE_METHOD,
			                               id,
			                               encoding.GetBytes(title),
			                               encoding.GetBytes(message),
			                               (int) (when - DateTime.Now).TotalSeconds,
			                               silent ? 0 : 1,
			                               iconId,
			                               alarmRepeatIntervalMillisOrZero,
			                               !expires.HasValue ? 0L : (long) ((expires.Value - when).TotalSeconds * 1000),
			                               string.Empty,
			                               EmptyArrayBytes);
		}

		/// <summary>
		/// No caching: each read makes a JNI call.
		/// </summary>
		public int startReasonNotificationId {
			get 
			{ 
				return GetStartReasonNotificationIdNative();
			}
		}

		public void ClearStartReason()
		{
		}
		
		public void UnscheduleAll()
		{
			_notificationsClass.CallStatic(CANCEL_ALARM_NOTIFICATION_ALL_METHOD);
		}
	}
}
