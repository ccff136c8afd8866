/*
 * Starts the whole game through StartedGameTest and checks the services the boot brings up, using
 * what the test server and the recorded platform calls received. The services are free-chest
 * alarms scheduled on pause, silent download and caching of asset bundles, repeating the funnel's
 * start until an id comes, the social network answering while logged out, and a debug menu item
 * run by a key press. The boot and the server's answers arrive over several engine frames, so
 * tests wait on conditions with RunUntil rather than a fixed number of steps.
 */
using System;
using System.Linq;
using System.Reflection;
using Model.Chest;
using Model.Events;
using NorleTia;
using NorleTia.Social;
using Notifications.Emitters;
using UI.Permanent;
using UnityEngine;
using Xunit;
using Json = System.Text.Json.Nodes.JsonObject;

namespace Game.Tests
{
	/// <summary>The game's services as the boot starts them, against the server stand-in and the SDK stand-ins.</summary>
	public class ServicesTests : StartedGameTest
	{
		[Fact]
		public void PausingWithAReadyChestSchedulesTheFreeChestNotificationAtItsTime()
		{
			BootNewUser();
			var model = Model();
			var profile = model.profileController.profile;
			// The free-chest reminder is for players with 20 cups or more: the server tells of a win.
			server.Push(model.userInfo.userId, "client.user.profile", new Json
			{
				["id"] = profile.id, ["name"] = profile.name, ["lang"] = profile.lang, ["idArena"] = profile.arenaId, ["cups"] = 25,
				["level"] = profile.level, ["journeyStage"] = profile.journeyStepId, ["currentDeckId"] = profile.currentDeckId,
			});
			// The pushed profile is handled over later frames, so the test waits until the
			// controller shows 25 cups.
			Assert.True(RunUntil(() => model.profileController.profile.cups == 25));
			var freeChests = model.eventManager.GetEvents<IChestInSlot>(c => FreeChestNotifEmitter.FreeChestSlots.Contains(c.slotIndex)).ToList();
			Assert.Contains(freeChests, c => c.state == ChestInSlotState.Ready);
			// This is the longest remaining time among the free-chest slots, in whole seconds,
			// since the alarm must match the last of them to become ready.
			int lastReady = (int)freeChests.Max(c => c.remaining).TotalSeconds;

			// Clearing the recorded Android calls leaves only those made by the pause.
			AndroidJavaObject.calls.Clear();
			EngineLoop.SetPaused(true);
			var alarm = AndroidJavaObject.calls.Single(c => c.member == "SetAlarmNotification" && (int)c.args[0] == 1);
			// Time passes between reading remaining and pausing, so the range allows the delay in
			// the fourth argument to be up to 5 seconds less, never more. The call checked is the
			// one whose first argument is 1.
			Assert.InRange((int)alarm.args[3], lastReady - 5, lastReady);
			EngineLoop.SetPaused(false);
			// Resuming cancels all scheduled alarms.
			Assert.Contains(AndroidJavaObject.calls, c => c.member == "CancelAlarmNotificationsAll");
		}

		/// <summary>
		/// The boot's silent download (SilentBundleLoader) of the manifest's bundles: a missing file is retried, then
		/// reported; once it is back, the bundle is downloaded, cached and released. The next start downloads it no more.
		/// </summary>
		[Fact]
		public void BootDownloadsTheManifestsBundlesOnceAndAMissingBundleIsRetriedThenReported()
		{
			server.bundleFilesMissing = true;
			BootNewUser();
			var bundle = Model().assetBundleManager.allBundles.Values.Single();
			Assert.Equal("common", bundle.info.name);
			string download = "GET /bundles/android/" + bundle.info.relativeUrl;
			// Two GETs are expected: the first attempt and one retry. After them, the failure is
			// reported as a system.exception.create whose message names OnBundleDownloadError.
			Assert.True(RunUntil(() => server.Received(download).Count == 2));
			Assert.True(RunUntil(() => server.Received("system.exception.create").Any(e => ((string)e["message"]).Contains("OnBundleDownloadError"))));
			Assert.False(bundle.isBundleCached);

			server.bundleFilesMissing = false;
			Assert.True(RunUntil(() => bundle.isBundleCached));
			// Once cached, the bundle is released, with no references and no loaded AssetBundle.
			Assert.Equal(0, bundle.refCount);
			Assert.Null(bundle.assetBundle);
			int downloads = server.Received(download).Count;

			// Prefs are saved and the engine is reset on the same data folder, so the second start
			// finds the first start's cache and prefs.
			PlayerPrefs.Save();
			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey") && server.Received("session.start").Count == 1));
			// The condition is never true, so this only lets one more unit of time pass, giving
			// any late download a chance to appear.
			RunUntil(() => false, 1);
			// The manifest is fetched on each of the two starts, but the bundle is not downloaded
			// again.
			Assert.Equal(2, server.Received("GET /bundles/android/manifest_v1.0.0.json").Count);
			Assert.Equal(downloads, server.Received(download).Count);
		}

		[Fact]
		public void FunnelStartIsRetriedUntilAnIdComes()
		{
			// The funnel keeps one session a process: start it anew, as a launch of the app does.
			typeof(Funnel.InitializationFunnel).GetField("_session", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			// The server answers the first funnel start without an id, so the client has to start
			// again.
			server.funnelStartsWithoutId = 1;
			BootNewUser();
			Assert.True(RunUntil(() => server.Received("POST /funnel/step").Count > 0));
			Assert.Equal(2, server.Received("POST /funnel/start").Count);
			// Every step carries game_start_id 1, so no step was sent without an id.
			Assert.All(server.Received("POST /funnel/step"), step => Assert.Equal(1, (int)step["game_start_id"]));
		}

		[Fact]
		public void FacebookCommandsWhileNotLoggedInEndWithoutAUser()
		{
			BootNewUser();
			ISocialNetwork facebook = PermanentViewManager.instance.socialNetwork;
			bool? initialized = null;
			string token = "none yet";
			SNUserData user = null;
			facebook.Init(ok => initialized = ok);
			facebook.Login(t => token = t);
			facebook.LoadUserData(u => user = u);
			Assert.True(RunUntil(() => user != null));
			// Init reports success, but login gives a null token and loading the user gives an
			// empty id, because no one is logged in.
			Assert.True(initialized);
			Assert.Null(token);
			Assert.Equal("", user.id);
			Assert.False(facebook.isSessionValid);
		}

		[Fact]
		public void DebugMenuItemRunsItsAction()
		{
			BootNewUser();
			var pressed = new System.Collections.Generic.List<string>();
			// Only log lines containing Pressed are kept, so other boot logs do not count.
			Application.LogCallback record = (message, stack, type) => { if (message.Contains("Pressed")) pressed.Add(message); };
			Application.logMessageReceived += record;
			Assert.True(DebugMenuWindow.TryOpenMenu("Test"));
			// The key press is set up on Event.current, and OnGUI is then invoked directly so the
			// menu reads it.
			UnityEngine.Event.current.type = EventType.KeyDown;
			UnityEngine.Event.current.keyCode = KeyCode.Q;
			UnityEngine.Object.FindObjectOfType<DebugMenuWindow>().SendMessage("OnGUI");
			// Event.current returns to Layout and the log callback is removed, so later code
			// neither sees the key nor adds to the list.
			UnityEngine.Event.current.type = EventType.Layout;
			Application.logMessageReceived -= record;
			// Exactly one Pressed line must appear, and it must end with the menu name Test, 1 and
			// Green.
			Assert.Single(pressed, m => m.EndsWith("Pressed Test 1 Green"));
		}
	}
}
