using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Components;
using Components.ChooseServerScene;
using M3;
using M3.Components;
using Model;
using NorleTia.WinSystem;
using UI.Lobby;
using UI.Lobby.BattleButton;
using UI.Lobby.BattleButton.Elements;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Base of tests that need the engine: a fresh world, a data folder of its own, the game's Resources.</summary>
	public abstract class EngineTest : IDisposable
	{
		/// <summary>
		/// Each test gets its own folder under the temp path, so saved data never passes from one
		/// test to the next.
		/// </summary>
		protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			// Reset before the test body runs, so no objects or statics left by an earlier test
			// are seen.
			EngineLoop.Reset(dataFolder, GameRoot);
		}

		public static string GameRoot
		{
			get
			{
				// Walks up from the test output folder to the one holding Game.csproj. The result
				// is null if no parent has it.
				string dir = AppContext.BaseDirectory;
				while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj"))) dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset(dataFolder, GameRoot);
			// Deletion is best effort: an IOException leaves the folder in temp rather than
			// failing the test.
			try { Directory.Delete(dataFolder, true); } catch (IOException) { }
		}
	}

	/// <summary>Base of tests that start the program as the host does, against the game server stand-in on a free loopback port.</summary>
	public abstract class StartedGameTest : EngineTest
	{
		protected readonly GameServer.StandInServer server = new GameServer.StandInServer();

		protected StartedGameTest()
		{
			// Port 0 lets the system pick a free port, and StartEngine then points the settings at
			// server.port.
			server.Start(0);
			StartEngine();
			SceneManager.sceneLoaded += Program.CreateSceneComponents;
		}

		protected void StartEngine()
		{
			Program.PointSettingsAt(server.port);
			Program.CreatePermanentView();
		}

		public override void Dispose()
		{
			// Unsubscribed first, so the shared static event carries no handler into the next
			// test.
			SceneManager.sceneLoaded -= Program.CreateSceneComponents;
			EngineLoop.Reset(dataFolder, GameRoot); // the scenes' objects go while the model is there, as on a restart
			// ClearModel is non-public and static, so it is reached by reflection. It runs only
			// after the reset above.
			typeof(Main.Game).GetMethod("ClearModel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			server.Dispose();
			base.Dispose();
		}

		protected static void PressStart(string host)
		{
			var boot = new GameObject("InitModelWithServer").AddComponent<InitModelWithServer>();
			boot.Host = host;
			boot.InitModel();
		}

		/// <summary>Runs frames in real time (the network is real) until the condition holds.</summary>
		protected static bool RunUntil(Func<bool> condition, double seconds = 30)
		{
			// The deadline is wall-clock time, not a frame count, because the server answers over
			// a real socket.
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				// With the 5 ms sleep, the default 30 s allows at most about 6000 frames.
				Thread.Sleep(5);
				EngineLoop.Step(0.05f);
			}
			return true;
		}

		protected static IGameModel Model()
		{
			return UnityEngine.Object.FindObjectOfType<GameModelProvider>().GetModel();
		}

		protected static bool ActiveSceneIs(string name)
		{
			return SceneManager.GetActiveScene().name == name;
		}

		/// <summary>The finger on the field at a cell, as NGUI's event camera reports it.</summary>
		protected static void PointAt(Match3Field field, Point cell)
		{
			// The cell goes from field-local to world, then to screen through the field's own
			// camera.
			var world = field.transform.TransformPoint(field.CalcLocalPosition(cell));
			UICamera.lastEventPosition = field.Camera.WorldToScreenPoint(world);
		}

		protected static void Drag(Match3Field field, Point from, params Point[] through)
		{
			Assert.True(field.isEnabled, "the field takes no touch while paused");
			PointAt(field, from);
			field.SendMessage("OnPress", true);
			foreach (var cell in through)
			{
				// A frame passes before each move and before the release, so the field sees every
				// drag step in a frame of its own.
				EngineLoop.Step(0.05f);
				PointAt(field, cell);
				field.SendMessage("OnDrag", Vector2.zero);
			}
			EngineLoop.Step(0.05f);
			field.SendMessage("OnPress", false);
		}

		/// <summary>
		/// The lobby (MainMenu), its first-visit tutorials (the PVP mode's explanation, the ways to the collection) seen, as
		/// a player sees them once: until then they hold the lobby behind their click blocker.
		/// </summary>
		protected static void EnterTheLobby()
		{
			Model().tutorialSystem.MarkTutorialAsCompleted("newArenaWithTimers");
			Model().tutorialSystem.MarkTutorialAsCompleted("dustDes.toNextScreen");
			Model().tutorialSystem.MarkTutorialAsCompleted("dustCraft.toNextScreen");
			Model().viewController.SetView(GameViews.MainMenu);
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu")));
		}

		/// <summary>
		/// The lobby's screen once it has started and its first centring (on a tab) is over: the screen takes no other
		/// tab while it centres.
		/// </summary>
		protected static LobbyScreen StartedLobbyScreen()
		{
			LobbyScreen screen = null;
			// The assignment inside the lambda keeps the last found screen for the return. A
			// missing SpringPanel counts as centring over.
			Assert.True(RunUntil(() => (screen = UnityEngine.Object.FindObjectOfType<LobbyScreen>()) != null
				&& screen.currentScreenState != LobbyScreen.CurrentScreenState.Undefined
				&& screen.centerComponent.GetComponentInParent<SpringPanel>()?.enabled != true));
			return screen;
		}

		/// <summary>A tab's battle button once it has set itself up: its deck button shows one of change and create.</summary>
		protected static CombinedBattleButton BattleButton(string page = "PVP")
		{
			CombinedBattleButton button = null;
			// Inactive children are searched too. The button counts as set up only when exactly
			// one of change and create is active.
			Assert.True(RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<CombinedBattleButton>().FirstOrDefault(b => b.transform.parent.name == page)) != null
				&& button.GetComponentInChildren<BBEChangeDeck>(true).gameObject.activeSelf != button.GetComponentInChildren<BBECreateDeck>(true).gameObject.activeSelf));
			return button;
		}

		/// <summary>The device's back key, pressed for a frame.</summary>
		protected static void PressBack()
		{
			// The key counts as pressed only until the next step.
			Input.testOnlyPressKey(KeyCode.Escape);
			EngineLoop.Step(0.05f);
		}

		/// <summary>The message box once it shows, with its text.</summary>
		protected static string ShownMessageBox()
		{
			WndMessageBox box = null;
			Assert.True(RunUntil(() => (box = WinManager.instance.allShowingWindows.OfType<WndMessageBox>().FirstOrDefault()) != null));
			return box.transform.Find("Message").GetComponent<UILabel>().text;
		}

		/// <summary>Presses the shown message box's button of this type (the box shows it).</summary>
		protected static void PressMessageBox(MessageBoxButtonType type)
		{
			// Waits for the box first. Single throws unless exactly one of its buttons has this
			// type.
			ShownMessageBox();
			WinManager.instance.allShowingWindows.OfType<WndMessageBox>().First()
				.GetComponentsInChildren<WndMessageBoxButton>().Single(button => button.type == type).Press();
		}

		/// <summary>A new user's start: boot, then the view that ViewLoader chooses (the journey).</summary>
		protected void BootNewUser()
		{
			PressStart("127.0.0.1");
			// On failure the message lists the methods the server received, showing how far the
			// boot got.
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")), string.Join(",", server.receivedMethods));
		}
	}
}
