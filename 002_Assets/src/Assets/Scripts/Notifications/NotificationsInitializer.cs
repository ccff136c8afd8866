/*
 * Singleton behaviour that turns notification requests into scheduled local notifications. Init
 * must run first: it fills a list of localized templates and sets up file-backed storage, and
 * until it has run, pause and quit only log a warning. When the app pauses or quits, registered
 * emitters create their events, a scheduler adjusts their times, a debug pass logs them, and this
 * instance is passed to Notification.SetNotifications so the requests come back through
 * SetNotification. SetNotification picks a random unused template of the requested type whose
 * texts are valid for the context. When the app resumes, scheduled notifications are unscheduled
 * and the record of used templates is cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorleTia;
using NorleTia.Data;
using NorleTia.JSON;
using NorleTia.Notifications;
using NorleTia.Schedule;
using NorleTia.Text;
using JetBrains.Annotations;
using Model.Notifications;
using UnityEngine;

namespace Notifications
{
	public sealed class NotificationsInitializer : ResourceSingletonBehaviour<Notifications.NotificationsInitializer>, ISetNotification
	{
		/// <summary>
		/// Set only at the end of Init; EnableNotifications does nothing but warn while it is
		/// false.
		/// </summary>
		private bool isInited { get; set; }

		/// <summary>
		/// Templates already chosen in the current pass, so a type with several variants does not
		/// repeat one; cleared before each pass and on resume.
		/// </summary>
		private readonly List<ILocalNotificationInfo> _settedNotifs = new List<ILocalNotificationInfo>();
		
		private readonly List<BaseNotificationEmitter> _emitters	= new List<BaseNotificationEmitter>();

		private Storage _storage;

		/// <summary>
		/// Template list; several entries share a type so that one variant of that type can be
		/// picked at random.
		/// </summary>
		private readonly List<ILocalNotificationInfo> _config	= new List<ILocalNotificationInfo>();
		/// <summary>
		/// Time.time of the last scheduling pass, starting at -1 for no pass yet.
		/// </summary>
		private float _lastTimeSet = -1;

		public void Init()
		{
			FillConfig();

			InitStorage();
			// The property is read only for the effect of evaluating it; the value is discarded.
			GC.KeepAlive(NotificationToken.isAvailable);

			isInited = true;
		}

		public void SetNotification(string notificationName, DateTime when, DateTime? expiresOn, Dictionary<string, object> context)
		{
			// Null when no unused, context-valid template of this type remains; nothing is
			// scheduled in that case.
			var notificationInfo = GetUnsettedValidLocalNotification(notificationName, context);

			if(notificationInfo == null)
			{
				Log.Trace("Notification not found for: {0}", notificationName);
				return;
			}

			var title = ApplyEmoji(notificationInfo.title.ToString(context));
			var body = ApplyEmoji(notificationInfo.message.ToString(context));

			// On iOS the title becomes the first line of the body and is cleared, so only the body
			// is shown.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				body = title + Environment.NewLine + body;
				title = null;
			}

			// The id comes from the template, so each variant has its own id, while the tag holds
			// the requested type.
			var notif = new LocalNotification(notificationInfo.id, body)
			{
				tag = notificationName,
				expirationTime = expiresOn,
			};
			
			// Never true on iOS, because the title was cleared above.
			if (!title.IsNullOrEmpty()) notif.title = title;
			notif.when = when;
			LocalNotification.Shedule(notif);
		}
		
		public void RegisterEmitter(BaseNotificationEmitter emitter)
		{
			_emitters.Add(emitter);
		}

		public void UnregisterEmitter(BaseNotificationEmitter emitter)
		{
			_emitters.Remove(emitter);
		}

		private void FillConfig()
		{
			// Makes repeated Init calls leave the list unchanged.
			if(_config.Count != 0) return;

			// Texts are resolved from Locale at fill time. Ids 1 to 10 are unique while types
			// repeat, for example "exp_is_low" has the variants 6, 7 and 8.
			_config.Add(new LocalNotificationInfo("free_chest", 1, Locale.GetText("ET_NOTIF_T_FREE_CHEST"), Locale.GetText("ET_NOTIF_FREE_CHEST")));
			_config.Add(new LocalNotificationInfo("time_chest", 2, Locale.GetText("ET_NOTIF_T_TIME_CHEST"), Locale.GetText("ET_NOTIF_TIME_CHEST")));
			_config.Add(new LocalNotificationInfo("has_active_battle", 3, Locale.GetText("ET_NOTIF_T_HAS_ACTIVE_TR_BATTLE"), Locale.GetText("ET_NOTIF_HAS_ACTIVE_TR_BATTLE_0")));
			_config.Add(new LocalNotificationInfo("has_active_battle", 4, Locale.GetText("ET_NOTIF_T_HAS_ACTIVE_TR_BATTLE"), Locale.GetText("ET_NOTIF_HAS_ACTIVE_TR_BATTLE_1")));
			_config.Add(new LocalNotificationInfo("timed_puzzle_opened", 5, Locale.GetText("ET_NOTIF_T_TIMED_PUZZLE_OPENED"), Locale.GetText("ET_NOTIF_TIMED_PUZZLE_OPENED")));
			_config.Add(new LocalNotificationInfo("exp_is_low", 6, Locale.GetText("ET_NOTIF_T_LOW_EXP"), Locale.GetText("ET_NOTIF_LOW_EXP_0")));
			_config.Add(new LocalNotificationInfo("exp_is_low", 7, Locale.GetText("ET_NOTIF_T_LOW_EXP"), Locale.GetText("ET_NOTIF_LOW_EXP_1")));
			_config.Add(new LocalNotificationInfo("exp_is_low", 8, Locale.GetText("ET_NOTIF_T_LOW_EXP"), Locale.GetText("ET_NOTIF_LOW_EXP_2")));
			_config.Add(new LocalNotificationInfo("journey_not_finished", 9, Locale.GetText("ET_NOTIF_T_JOURNEY"), Locale.GetText("ET_NOTIF_JOURNEY_MESSAGE_0")));
			_config.Add(new LocalNotificationInfo("journey_not_finished", 10, Locale.GetText("ET_NOTIF_T_JOURNEY"), Locale.GetText("ET_NOTIF_JOURNEY_MESSAGE_1")));
		}

		private void CreateNotifications()
		{
			foreach (var emitter in _emitters)
			{
				// An emitter that throws is logged and the remaining emitters still run.
				try
				{
					emitter.CreateNotificationEvent();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}

		private void ClearNotificationsAnSendAnalytics()
		{
			NorleTia.Log.Trace("[NotificationReminders] ClearNotificationsAnSendAnalytics");
			// Lets every template be chosen again in the next pass.
			_settedNotifs.Clear();
			LocalNotification.UnsheduleAndSendAnalytics();
		}

		private void SetNotifications()
		{			
			// True only when Time.time equals the last pass, for example a pause and a quit in the
			// same frame; the second call then schedules nothing.
			if (Math.Abs(_lastTimeSet - Time.time) < float.Epsilon)
			{
				Log.Trace("Already set in this frame.");
				return;
			}
			_lastTimeSet = Time.time;

			CreateNotifications();
			ApplyScheduler();
			MakeDump();
			// The debug pass does not touch this list, but earlier passes do; clearing it lets the
			// real pass choose from all templates.
			_settedNotifs.Clear();
			SetNotifications(this);
		}

		private void InitStorage()
		{
			if (_storage != null)
			{
				return;
			}

			_storage = new Storage();

			// The analytics composite gets an empty array, so it has no receivers.
			LocalNotification.Initialize(_storage, new NotificationAnalyticsComposite(new INotificationAnalytics[0]), null);
			// Unschedules whatever an earlier session left scheduled.
			LocalNotification.UnsheduleAndSendAnalytics();
		}

		[UsedImplicitly]
		private void OnApplicationPause(bool pause)
		{
			// Pausing (true) schedules the notifications; resuming (false) clears them.
			EnableNotifications(pause);
		}

		[UsedImplicitly]
		private void OnApplicationQuit()
		{
			EnableNotifications(true);
		}

		private void EnableNotifications(bool value)
		{
			if (isInited)
			{
				if (value)
				{
					SetNotifications();
				}
				else
				{
					ClearNotificationsAnSendAnalytics();
				}
			}
			else
			{
				Debug.LogWarning("[NotificationsInitializer] not inited");
			}
		}

		private ILocalNotificationInfo GetUnsettedValidLocalNotification(string notificationName, Dictionary<string, object> context)
		{
			var instance = ResourceSingletonBehaviour<Notifications.NotificationsInitializer>.instance;
			if (instance._config == null)
			{
				Log.Trace("Reminder config is null.");
				return null;
			}

			// Candidates are all templates whose type equals the requested name.
			var notifCandidates = new List<ILocalNotificationInfo>(instance._config.Where(x => x.type == notificationName));

			if(notifCandidates.Count == 0)
			{
				Log.Warning("Reminder candidates not found for: {0}", notificationName);
				return null;
			}

			//remove already setted
			notifCandidates.RemoveAll(_settedNotifs.Contains);
			// Drops templates whose title or message cannot be rendered with this context.
			notifCandidates.RemoveAll(x => !x.message.IsValid(context) || !x.title.IsValid(context));

			if(notifCandidates.Count == 0) return null;

			ILocalNotificationInfo result;
			if (!notifCandidates.TryGetRandomElement(out result))
			{
				return null;
			}

			// Recorded so later requests of this type in the same pass get another variant. For
			// example, three "exp_is_low" requests use ids 6, 7 and 8 in random order, and a
			// fourth gets null.
			_settedNotifs.Add(result);

			return result;
		}

		private static string ApplyEmoji([CanBeNull] string text)
		{
			// Null or empty text is returned unchanged.
			if (text.IsNullOrEmpty())
			{
				return text;
			}
			return Emoji.Process(text);
		}

		private static DateTime ShiftTimeFromNowTo10Seconds(DateTime t)
		{
			var minTime = DateTime.Now.AddSeconds(10);
			// Clamps to at least ten seconds from now: a time three seconds ahead, or in the past,
			// becomes now plus ten seconds, while a time an hour ahead is kept.
			return (t < minTime) ? minTime : t;
		}

		private class NotificationDebug : ISetNotification
		{
			private readonly List<KeyValuePair<TimeSpan, System.Text.StringBuilder>> _allNotifs = new List<KeyValuePair<TimeSpan, System.Text.StringBuilder>>();

			public void SetNotification(string name, DateTime when, DateTime? expiresOn, Dictionary<string, object> context)
			{
				var sb = new System.Text.StringBuilder();

				var obj = new JsonObject(context);
				var str = obj.ToReadableString();
				// Negative when the time is already past, which sorts that entry first.
				var timeSpan = when - DateTime.Now;

				if (!expiresOn.HasValue)
				{
					sb.AppendFormat("{0,20} at {1,10} after {2,10}\n{3}\n", name, when, timeSpan, str);
				}
				else
				{
					sb.AppendFormat("{0,20} at {1,10} after {2,10} expiresOn {4,10}\n{3} \n", name, when, timeSpan, str, expiresOn.Value);
				}

				_allNotifs.Add(new KeyValuePair<TimeSpan, System.Text.StringBuilder>(timeSpan, sb));
			}

			public void Dump()
			{
				var sb = new System.Text.StringBuilder();
				
				// Sorts ascending by delay, so the log reads in firing order.
				_allNotifs.Sort((x, y) => TimeSpan.Compare(x.Key, y.Key));
				foreach (var pair in _allNotifs)
				{
					sb.Append(pair.Value);
				}

				Log.Trace(sb.ToString());
			}
		}

		/// <summary>
		/// Keeps the notification list as JSON in a file under the persistent data path. Without a
		/// path, Restore returns an empty list and Store does nothing.
		/// </summary>
		private class Storage : ILocalNotificationStorage
		{
			private const string KEY = "localNotifications";

			private readonly string _fileName = Platform.TryGetPathInPersistentDataPath("localNotifications.txt");

			public List<LocalNotification> Restore()
			{
				if (_fileName.IsNullOrEmpty())
				{
					return new List<LocalNotification>();
				}

				// A missing or empty file gives an empty list.
				var file = File.Exists(_fileName);

				if (!file)
				{
					return new List<LocalNotification>();
				}

				var json = File.ReadAllText(_fileName);

				if (json.IsNullOrEmpty())
				{
					return new List<LocalNotification>();
				}

				var jobj = new JsonObject(json);
				var strings = new Dictionary<string, string>();

				// Flattens the JSON into the string map InfoStorage reads, and the list is then
				// restored from it under KEY.
				foreach (string key in jobj.Keys)
				{
					strings[key] = jobj.GetString(key, null);
				}

				var inf = new InfoStorage(strings, null, true);
				var list = new List<LocalNotification>();

				list.Restore(KEY, inf);

				return list;
			}

			public void Store(List<LocalNotification> list)
			{
				if (_fileName.IsNullOrEmpty())
				{
					return;
				}

				var strings = new Dictionary<string, string>();
				var inf = new InfoStorage(strings, null, false);

				// The list writes itself into the string map under KEY, and the whole map is saved
				// as one JSON file.
				list.Store(KEY, inf);

				var jobj = JsonObject.FromObject(strings);

				try
				{
					File.WriteAllText(_fileName, jobj.ToString(true));
				}
				catch (Exception ex)
				{
					// A failed write is only logged, so the previous file content stays on disk.
					Log.WriteException(ex, false);
				}
			}
		}

		private static IScheduler CreateScheduler()
		{
			const int maxCount = 3;
			var scheduler = new CompositionOfSchedulers();
			// The ten-second remapper is added before SplitSameTimeNotifScheduler, which gets the
			// limit of 3.
			scheduler.Add(new EventTimeRemapper(ShiftTimeFromNowTo10Seconds));
			scheduler.Add(new SplitSameTimeNotifScheduler(maxCount));

			return scheduler;
		}

		private static void ApplyScheduler()
		{
			Notification.ApplyScheduler(CreateScheduler());
		}

		private static void SetNotifications(ISetNotification setNotification)
		{
			Notification.SetNotifications(setNotification);
		}

		private static void MakeDump()
		{
			Log.Trace("Set notifications. Dump.");
			// This pass only records and logs through NotificationDebug; it schedules nothing.
			var d = new NotificationDebug();
			SetNotifications(d);
			d.Dump();
		}
	}
}
