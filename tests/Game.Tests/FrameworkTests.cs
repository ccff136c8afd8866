/*
 * Unit tests of NorleTia parts that need no engine reset: window queue ordering and equality,
 * weighted loader containers, error-report thinning and Jenkins hashing, tamper-flagged encoded
 * integers and bit rotation, notification time planning, notification analytics, and the social
 * network's command queue. Time-dependent cases either use dates days ahead, inject a clock, or
 * sleep past a short period. Small private doubles at the end record calls as strings, so each
 * test compares one ordered list. AudioSettingsStorageTests, by contrast, derives from EngineTest
 * because its settings persist in the data folder across an engine reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using NorleTia.Audio;
using NorleTia.ErrorHandling;
using NorleTia.Loading;
using NorleTia.Notifications;
using NorleTia.Schedule;
using NorleTia.Social;
using NorleTia.Utils;
using NorleTia.WinSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Does not derive from EngineTest, so nothing here may depend on engine state or on the data
	/// folder.
	/// </summary>
	public class FrameworkTests
	{
		[Fact]
		public void WindowQueueOrdersUrgentFirstThenByPriorityThenFifo()
		{
			var low = new WindowType("low", 5);
			var high = new WindowType("high", 1);
			var lowLater = new EmptyWindowInfo(low, true, false);
			var highFirst = new EmptyWindowInfo(high, false, false);
			var urgentLow = new EmptyWindowInfo(low, false, true);
			var highSecond = new EmptyWindowInfo(high, false, false);
			var queue = new List<BaseWindowInfo> { lowLater, highFirst, urgentLow, highSecond };
			// OnAddedToTheQueue records the order of arrival; without it the FIFO tie-break
			// between the two high entries has nothing to compare.
			queue.ForEach(i => i.OnAddedToTheQueue());
			queue.Sort();
			// Urgent comes first whatever its priority; the lower number 1 outranks 5; the two
			// equal high entries keep their order of addition.
			Assert.Equal(new BaseWindowInfo[] { urgentLow, highFirst, highSecond, lowLater }, queue);
		}

		[Fact]
		public void WindowQueueEqualityMatchesSingleInstanceOrSameObject()
		{
			var type = new WindowType("msg", 3);
			var single = new EmptyWindowInfo(type, true, false);
			var multi = new EmptyWindowInfo(type, false, false);
			// A request against the same type object counts as a duplicate when the other request
			// is single-instance; two multi-instance requests differ unless they are the same
			// object.
			Assert.True(multi.Equals(new EmptyWindowInfo(type, true, true)));
			Assert.False(multi.Equals(new EmptyWindowInfo(type, false, false)));
			Assert.True(multi.Equals(multi));
			// The type is matched as an object: a second WindowType with the same name and
			// priority does not match.
			Assert.False(single.Equals(new EmptyWindowInfo(new WindowType("msg", 3), true, false)));
		}

		[Fact]
		public void LoaderQueueInsideParallelReportsWeightedProgressAndLoadsOnce()
		{
			ManualLoadObject first = new ManualLoadObject(), second = new ManualLoadObject(), side = new ManualLoadObject();
			var queue = new QueueLoadContainer(new ILoader[] { first, second });
			// Weights 3 and 1 make the queue count three quarters of the total progress.
			var all = new ParallelLoadContainer(new ILoader[] { queue, side }, new List<float> { 3f, 1f });
			int loaded = 0;
			all.OnLoaded += l => { Assert.Same(all, l); loaded++; };
			all.StartLoad();
			// The queue starts only its first loader; the parallel container starts every child at
			// once.
			Assert.Equal(new[] { true, false, true }, new[] { first.loadStarted, second.loadStarted, side.loadStarted });
			first.progress = 0.5f;
			// The queue reads (0.5 + 0) / 2 = 0.25, so the total is (0.25 × 3 + 0 × 1) / 4 =
			// 0.1875.
			Assert.Equal(0.1875f, all.progress, 4);
			first.SetDone();
			// The queue starts its next loader only when the previous one reports done.
			Assert.True(second.loadStarted);
			side.SetDone();
			// The queue is now (1 + 0) / 2 = 0.5 and side is 1, so (0.5 × 3 + 1) / 4 = 0.625.
			Assert.Equal(0.625f, all.progress, 4);
			Assert.Equal(0, loaded);
			second.SetDone();
			// OnLoaded fires once, only when the last child in either branch is done.
			Assert.Equal(1, loaded);
			Assert.True(all.isDone);
		}

		[Fact]
		public void LoaderIgnoresRepeatedDoneClampsProgressAndDetachesOnDispose()
		{
			ManualLoadObject a = new ManualLoadObject(), b = new ManualLoadObject();
			var parallel = new ParallelLoadContainer(new ILoader[] { a, b });
			int loaded = 0;
			parallel.OnLoaded += _ => loaded++;
			b.progress = 7f;
			// A child progress of 7 counts as 1; with equal default weights that gives (0 + 1) / 2
			// = 0.5.
			Assert.Equal(0.5f, parallel.progress);
			a.SetDone();
			a.SetDone();
			Assert.Equal(0, loaded);
			b.SetDone();
			b.SetDone();
			// A second SetDone from a child already done changes nothing, so OnLoaded fires once
			// in total.
			Assert.Equal(1, loaded);
			var c = new ManualLoadObject();
			var queue = new QueueLoadContainer(new ILoader[] { c });
			queue.OnLoaded += _ => loaded++;
			queue.Dispose();
			c.SetDone();
			// After Dispose the queue no longer listens to its child, so the late done raises
			// nothing.
			Assert.Equal(1, loaded);
		}

		[Fact]
		public void ErrorReportsOfTheSameStackAreThinnedAfterTheLimit()
		{
			// Two reports per key are allowed in the period; later ones are omitted. Each key is
			// the hash of an error's text.
			var thinner = new EventThinner<uint>(2, 60);
			uint stack = JenkinsHash.Generate("NullReferenceException\n  at Game.Shop.Buy()");
			Assert.False(thinner.IsShouldBeOmitted(stack));
			Assert.False(thinner.IsShouldBeOmitted(stack));
			Assert.True(thinner.IsShouldBeOmitted(stack));
			// A different stack hashes to a different key with its own count.
			Assert.False(thinner.IsShouldBeOmitted(JenkinsHash.Generate("NullReferenceException\n  at Game.Shop.Sell()")));
		}

		[Fact]
		public void ErrorThinningForgetsOldReportsAndCountsOnlyRegisteredOnes()
		{
			var shortPeriod = new EventThinner<uint>(1, 0.05);
			Assert.False(shortPeriod.IsShouldBeOmitted(1u));
			// CanOmit only asks whether the next report would be dropped; it registers nothing.
			Assert.True(shortPeriod.CanOmit(1u));
			Thread.Sleep(100);
			// After the 0.05 s period has passed, the old report is forgotten and the key may be
			// sent again.
			Assert.False(shortPeriod.CanOmit(1u));
			var unregistered = new EventThinner<uint>(1, 60);
			// Passing false checks without registering, so the count never grows and no report is
			// omitted.
			Assert.False(unregistered.IsShouldBeOmitted(2u, false));
			Assert.False(unregistered.IsShouldBeOmitted(2u, false));
			// Hashes pinned to fixed values; the string, StringBuilder and byte overloads must
			// agree for the same ASCII text.
			Assert.Equal(0xca2e9442u, JenkinsHash.Generate("a"));
			Assert.Equal(0x519e91f5u, JenkinsHash.Generate(new StringBuilder("The quick brown fox jumps over the lazy dog")));
			Assert.Equal(JenkinsHash.Generate("a"), JenkinsHash.Generate(Encoding.ASCII.GetBytes("a")));
		}

		[Fact]
		public void EncodedIntHidesTheValueAndFlagsTamperingWhileBinaryUtilsRotate()
		{
			EncodedInt32 coins = 12345;
			int read = coins;
			Assert.Equal(12345, read);
			// cheatsDelected is static and stays set once tampering is seen, so every false check
			// must come before the tampering below.
			Assert.False(EncodedInt32.cheatsDelected);
			// An all-default element reads as 0 and is not treated as tampering.
			read = (new EncodedInt32[1])[0]; // an element never assigned
			Assert.Equal(0, read);
			Assert.False(EncodedInt32.cheatsDelected);
			// The struct is boxed so that reflection reads and writes one shared copy; SetValue on
			// an unboxed struct would change a copy.
			object boxed = coins;
			FieldInfo[] fields = typeof(EncodedInt32).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
			// No private field holds the plain value.
			Assert.DoesNotContain(fields, f => (int)f.GetValue(boxed) == 12345);
			fields.Single(f => f.Name == "controlValue").SetValue(boxed, 0);
			read = (EncodedInt32)boxed;
			// A broken control value still reads back the stored value, but it raises the static
			// flag.
			Assert.Equal(12345, read);
			Assert.True(EncodedInt32.cheatsDelected);
			// Rotating left by one moves the top bit to bit 0 and bit 0 to bit 1, giving 3.
			Assert.Equal(3u, 0x80000001u.RotateLeft());
			Assert.Equal(0xDEADBEEFu, 0xDEADBEEFu.RotateLeft(7).RotateRight(7));
		}

		[Fact]
		public void NotificationPlanMovesNightTimesToMorningAndSpreadsCloseOnes()
		{
			// Three days ahead keeps every time clear of the night shift's near-now exception.
			DateTime day = DateTime.Today.AddDays(3);
			var noon = new EventSchedule(day.AddHours(12));
			var close = new EventSchedule(day.AddHours(12).AddMinutes(2), day.AddHours(12).AddMinutes(4));
			var night = new EventSchedule(day.AddHours(23));
			var exact = new EventSchedule(day.AddHours(23).AddMinutes(30)) { canBeRescheduled = false };
			var plan = new CompositionOfSchedulers();
			// NightShift(22, 9, 30) treats 22:00 to 9:00 as night; times within 30 minutes of now
			// are left as they are.
			plan.Add(new EventTimeRemapper(new NightShift(22d, 9d, 30d).MoveTimeToNextMorning));
			// The remapper runs before the splitter, so night times are moved before spacing is
			// applied.
			plan.Add(new SplitSameTimeNotifScheduler(3));
			plan.Schedule(new EventTimeList(new[] { exact, night, close, noon }));
			Assert.Equal(day.AddHours(12), noon.eventTimes[0]);
			// Spacing of 3 minutes after noon moves 12:02 to 12:03, then 12:04 to 12:06.
			Assert.Equal(new[] { day.AddHours(12).AddMinutes(3), day.AddHours(12).AddMinutes(6) }, close.eventTimes);
			Assert.Equal(day.AddDays(1).AddHours(9), night.eventTimes[0]);
			// canBeRescheduled false keeps 23:30 in place, night or not.
			Assert.Equal(day.AddHours(23).AddMinutes(30), exact.eventTimes[0]);
		}

		[Fact]
		public void SchedulerMovesPastTimesToNowAndKeepsGapAfterFixedTimes()
		{
			DateTime before = DateTime.Now;
			var past = new EventSchedule(before.AddHours(-1));
			var fixedTime = new EventSchedule(before.AddHours(1)) { canBeRescheduled = false };
			var after = new EventSchedule(before.AddHours(1).AddMinutes(4));
			var periodic = new EventSchedule(before.AddHours(5), TimeSpan.FromHours(1), 3);
			// Input order is shuffled; the results do not depend on the order the events are given
			// in.
			new Scheduler(10).Schedule(new EventTimeList(new[] { after, periodic, fixedTime, past }));
			// A time already past is moved to the moment of scheduling.
			Assert.InRange(past.eventTimes[0], before, DateTime.Now);
			Assert.Equal(before.AddHours(1), fixedTime.eventTimes[0]);
			// An event 4 minutes after a fixed time is pushed to keep the 10-minute gap: +1h10m.
			Assert.Equal(before.AddHours(1).AddMinutes(10), after.eventTimes[0]);
			// A start time, an interval of one hour and a count of 3 expand into three times.
			Assert.Equal(new[] { before.AddHours(5), before.AddHours(6), before.AddHours(7) }, periodic.eventTimes);
		}

		[Fact]
		public void NightShiftLeavesSoonAndDayTimesAndMovesNightToNextMorning()
		{
			var now = new DateTime(2024, 3, 10, 21, 50, 0);
			// The injected clock reads 21:50, so 22:10 lies within the 30-minute window and stays.
			var shift = new NightShift(22d, 9d, 30d, () => now);
			Assert.Equal(now.AddMinutes(20), shift.MoveTimeToNextMorning(now.AddMinutes(20)));
			Assert.Equal(new DateTime(2024, 3, 11, 9, 0, 0), shift.MoveTimeToNextMorning(new DateTime(2024, 3, 10, 23, 0, 0)));
			// A night time after midnight moves to 9:00 the same day, not the next.
			Assert.Equal(new DateTime(2024, 3, 11, 9, 0, 0), shift.MoveTimeToNextMorning(new DateTime(2024, 3, 11, 3, 0, 0)));
			Assert.Equal(new DateTime(2024, 3, 11, 15, 0, 0), shift.MoveTimeToNextMorning(new DateTime(2024, 3, 11, 15, 0, 0)));
		}

		[Fact]
		public void ScheduleRejectsMissingTimesNegativeCountsAndMovingFixedTimes()
		{
			Assert.Throws<ArgumentNullException>(() => new EventSchedule((DateTime[])null));
			Assert.Throws<ArgumentOutOfRangeException>(() => new EventSchedule(DateTime.Now, TimeSpan.FromHours(1), -1));
			Assert.Throws<ArgumentNullException>(() => new EventTimeRemapper(null));
			var fixedTime = new EventSchedule(DateTime.Now) { canBeRescheduled = false };
			EventTime time = new EventTimeList(new[] { fixedTime }).Single();
			// Setting the time of an event that cannot be rescheduled throws.
			Assert.Throws<InvalidOperationException>(() => time.time = DateTime.Now);
		}

		[Fact]
		public void NotificationStatisticsReportShownThenTheLocalStartReason()
		{
			var calls = new List<string>();
			var adapter = new NotificationAnalyticsAdapter(new RecordingAnalytics(calls));
			var notifs = new List<INotificationInfo> { new Info(1, 5), new Info(2, -1), new Info(3, 0) };
			// Entries with a non-negative seconds value (1 and 3) are reported as shown. The start
			// id 2 matches a local notification, even one with −1, and is reported as a local
			// response.
			adapter.ReportNotificationsStatiscics(notifs, 2);
			Assert.Equal(new[] { "shown 1,3", "local 2" }, calls);
		}

		[Fact]
		public void NotificationStatisticsTellNoResponseAndPushApart()
		{
			var calls = new List<string>();
			var adapter = new NotificationAnalyticsAdapter(new RecordingAnalytics(calls));
			var notifs = new List<INotificationInfo> { new Info(1, -1) };
			adapter.ReportNotificationsStatiscics(notifs, null);
			adapter.ReportNotificationsStatiscics(notifs, 99);
			// With no start id, no response is reported; an id matching no local notification is
			// reported as a push.
			Assert.Equal(new[] { "shown ", "none", "shown ", "push 99" }, calls);
			Assert.Throws<ArgumentNullException>(() => new NotificationAnalyticsAdapter(null));
		}

		[Fact]
		public void SocialNetworkRunsCommandsOneAtATime()
		{
			var factory = new StepFactory();
			var network = new TestNetwork(factory);
			var log = new List<string>();
			network.OnLoadingStarted += () => log.Add("started");
			network.OnLoadingFinished += () => log.Add("finished");
			network.OnStateChange += () => log.Add("state");
			network.Login(token => log.Add("login " + token));
			network.LoadUserData(user => log.Add("user"));
			// The network builds all three commands at once but runs only the head; the "email"
			// permission comes from UserInfoPerms ahead of the user load.
			Assert.Equal(new[] { "login", "perms email", "user" }, factory.made.Select(c => c.name));
			Assert.Equal(new[] { true, false, false }, factory.made.Select(c => c.ran));
			var otherFactory = new StepFactory();
			new TestNetwork(otherFactory).Login(token => { });
			// Each network keeps its own queue, so another network's completion does not advance
			// this one.
			otherFactory.made[0].Finish(); // another network's command ends: this one's goes on running
			Assert.Equal(new[] { true, false, false }, factory.made.Select(c => c.ran));
			factory.made[0].Finish();
			Assert.Equal(new[] { true, true, false }, factory.made.Select(c => c.ran));
			factory.made[1].Finish();
			factory.made[2].Finish();
			// Loading starts with the first command; the state changes after login, and loading
			// finishes when the queue empties.
			Assert.Equal(new[] { "started", "login token", "state", "user", "finished" }, log);
			Assert.False(network.isLoadingInProgress);
		}

		[Fact]
		public void SocialNetworkSkipsLoginWithValidSessionAndResetDropsTheQueue()
		{
			var factory = new StepFactory();
			var network = new TestNetwork(factory) { session = true };
			var log = new List<string>();
			network.Login(token => log.Add("login " + token));
			// A valid session answers Login at once with the cached token, and no command is made.
			Assert.Equal(new[] { "login cached" }, log);
			Assert.Empty(factory.made);
			network.Logout(() => log.Add("logout"));
			network.LoadUserData(user => log.Add("user"));
			// Reset drops the queue: the head finishing invokes no callback, and the next command
			// never runs.
			network.Reset();
			factory.made[0].Finish();
			Assert.False(network.isLoadingInProgress);
			Assert.Equal(new[] { "login cached" }, log);
			Assert.False(factory.made[1].ran);
		}

		/// <summary>
		/// The seconds value decides whether a notification is reported as shown: negative values
		/// are left out.
		/// </summary>
		private sealed record Info(int id, int secondsFromNotificationShowed) : INotificationInfo { public string tag => ""; public string message => ""; public string title => ""; }

		private sealed class RecordingAnalytics : IInteractionWithNotificationsAnalytics
		{
			private readonly List<string> _calls;
			public RecordingAnalytics(List<string> calls) { _calls = calls; }
			/// <summary>
			/// Ids are joined with commas, so an empty list records "shown " with a trailing space.
			/// </summary>
			public void ReportLocalNotificationShowed(IList<INotificationInfo> all) => _calls.Add("shown " + string.Join(",", all.Select(n => n.id)));
			public void RespondToLocalNotification(INotificationInfo n) => _calls.Add("local " + n.id);
			public void RespondToPushNotification(int id) => _calls.Add("push " + id);
			public void DidNotRespondOnNotification() => _calls.Add("none");
		}

		/// <summary>
		/// Run only marks the command as started, and Finish completes it on demand, so the test
		/// controls when the queue moves on.
		/// </summary>
		private sealed class StepCommand : SNBaseCommand
		{
			public readonly string name; private readonly Action _done; public bool ran;
			public StepCommand(string name, Action done) { this.name = name; _done = done; }
			public override void Run() => ran = true;
			public void Finish() => CallComplete();
			protected override void OnComplete() => _done?.Invoke();
			protected override void OnClear() { }
		}

		/// <summary>
		/// Records only the login, logout, permissions and user-info commands; the others are mock
		/// commands the tests never use.
		/// </summary>
		private sealed class StepFactory : ISNBaseFactory
		{
			public readonly List<StepCommand> made = new List<StepCommand>();
			private SNBaseCommand Make(string name, Action done = null) { var c = new StepCommand(name, done); made.Add(c); return c; }
			public SNBaseCommand GetLogin(Action<string> onComplete, string[] perms) => Make("login", () => onComplete("token"));
			public SNBaseCommand GetLogout(Action onComplete) => Make("logout", onComplete);
			public SNBaseCommand GetPermissions(string[] perms) => Make("perms " + string.Join(",", perms));
			public SNBaseCommand GetUserInfo(Action<SNUserData> onComplete) => Make("user", () => onComplete(null));
			public SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete) => new SNMockCommand();
			public SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit = 0) => new SNMockCommand();
			public SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete) => null;
			public SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete) => new SNMockCommand();
			public SNBaseCommand GetEmpty(Action onComplete) => new SNMockCommand();
			public SNBaseCommand GetInit(Action<bool> onComplete, string[] perms) => new SNMockCommand();
			public SNBaseCommand GetDeleteRequest() => new SNMockCommand();
			public SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited) => new SNMockCommand();
			public SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete) => new SNMockCommand();
			public SNBaseCommand GetSendReminder(RemainderData data) => new SNMockCommand();
		}

		/// <summary>
		/// Makes a user-info load require the "email" permission, which queues a permissions
		/// command ahead of it.
		/// </summary>
		private sealed class UserInfoPerms : SNCommandPermissions { public override string[] GetUserInfoPermissions() => new[] { "email" }; }

		/// <summary>
		/// The session flag stands in for a valid login, and "cached" is the token returned without
		/// a login command.
		/// </summary>
		private sealed class TestNetwork : SNBaseNetwork
		{
			public bool session;
			public TestNetwork(ISNBaseFactory factory) : base(factory, new UserInfoPerms()) { }
			public override bool isSessionValid => session;
			public override string accessToken => "cached";
			public override bool isRealNetwork => false; public override string name => "test"; protected override bool initialized => false;
		}
	}

	/// <summary>
	/// Derives from EngineTest because the settings are stored in the engine's data folder.
	/// </summary>
	public class AudioSettingsStorageTests : EngineTest
	{
		[Fact]
		public void AudioTogglesPersistAcrossRestartAndAnnounceChanges()
		{
			var storage = new UserAudioSettingsStorage();
			Assert.True(storage.soundOn && storage.musicOn);
			var events = new List<string>();
			storage.SoundOptionChanged += () => events.Add("sound");
			storage.MusicOptionChanged += () => events.Add("music");
			storage.soundOn = false;
			// Setting the same value again raises no event; off then on for music raises two.
			storage.soundOn = false;
			storage.musicOn = false;
			storage.musicOn = true;
			Assert.Equal(new[] { "sound", "music", "music" }, events);
			// Resetting with the same data folder acts as a restart: a new storage reads back the
			// saved toggles.
			EngineLoop.Reset(dataFolder, GameRoot);
			var reread = new UserAudioSettingsStorage();
			Assert.False(reread.soundOn);
			Assert.True(reread.musicOn);
		}
	}
}
