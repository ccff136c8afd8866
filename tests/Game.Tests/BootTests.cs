using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Components;
using Components.ChooseServerScene;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The program's start, as the host joins it, against the game server stand-in on a free loopback port.</summary>
	public class BootTests : EngineTest
	{
		readonly GameServer.StandInServer _server = new GameServer.StandInServer();

		public BootTests()
		{
			_server.Start(0);
			StartEngine();
			SceneManager.sceneLoaded += Program.CreateSceneComponents;
		}

		void StartEngine()
		{
			Program.PointSettingsAt(_server.port);
			Program.CreatePermanentView();
		}

		public override void Dispose()
		{
			SceneManager.sceneLoaded -= Program.CreateSceneComponents;
			typeof(Main.Game).GetMethod("ClearModel", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			_server.Dispose();
			base.Dispose();
		}

		static void PressStart(string host)
		{
			var boot = new GameObject("InitModelWithServer").AddComponent<InitModelWithServer>();
			boot.Host = host;
			boot.InitModel();
		}

		/// <summary>Runs frames in real time (the network is real) until the condition holds.</summary>
		static bool RunUntil(Func<bool> condition, double seconds = 30)
		{
			var end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				Thread.Sleep(5);
				EngineLoop.Step(0.05f);
			}
			return true;
		}

		static IGameModel Model()
		{
			return UnityEngine.Object.FindObjectOfType<GameModelProvider>().GetModel();
		}

		[Fact]
		public void NewUserBootsToTheViewLoaderChoice()
		{
			var log = new List<string>();
			Application.LogCallback record = (message, stack, type) => log.Add(message);
			Application.logMessageReceived += record;
			PressStart("127.0.0.1");
			Assert.True(RunUntil(Main.Game.IsInitialized));
			// ViewLoader's choice (StartScreen at journey step 0) reaches SetView, which maps no scene to it.
			Assert.True(RunUntil(() => log.Any(m => m.StartsWith("ArgumentOutOfRangeException") && m.Contains("(Parameter 'view')"))));
			Application.logMessageReceived -= record;
			var model = Model();
			Assert.Equal(12, model.catalog.units.Length);
			Assert.Equal(2, model.catalog.factions.Length);
			Assert.True(model.userInfo.isUserCreated);
			Assert.NotNull(model.profileController.profile);
			Assert.Equal(model.userInfo.userId.ToString(), PlayerPrefs.GetString("127.0.0.1.userId"));
			Assert.Contains("user.create", _server.receivedMethods);
			Assert.DoesNotContain("session.start", _server.receivedMethods);
			Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void ReturningUserStartsASession()
		{
			PressStart("127.0.0.1");
			Assert.True(RunUntil(Main.Game.IsInitialized), "first: " + string.Join(",", _server.receivedMethods));
			long userId = Model().userInfo.userId;
			PlayerPrefs.Save();

			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			Assert.True(RunUntil(Main.Game.IsInitialized), string.Join(",", _server.receivedMethods));
			Assert.Equal(userId, Model().userInfo.userId);
			Assert.Single(_server.receivedMethods, m => m == "user.create");
			Assert.Contains("session.start", _server.receivedMethods);
		}

		[Fact]
		public void EmptyHostIsRefusedAndNothingConnects()
		{
			Assert.Throws<ArgumentException>(() => PressStart(""));
			RunUntil(() => false, 0.5);
			Assert.Empty(_server.receivedMethods);
		}
	}
}
