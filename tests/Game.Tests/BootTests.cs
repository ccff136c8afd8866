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
			EngineLoop.Reset(dataFolder, GameRoot); // the scenes' objects go while the model is there, as on a restart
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

		static bool ActiveSceneIs(string name)
		{
			return SceneManager.GetActiveScene().name == name;
		}

		[Fact]
		public void NewUserBootsToTheJourney()
		{
			var errors = new List<string>();
			Application.LogCallback record = (message, stack, type) =>
			{
				if (type == LogType.Exception || type == LogType.Error) errors.Add(message);
			};
			Application.logMessageReceived += record;
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")
				&& UnityEngine.Object.FindObjectOfType<Tutorial.TutorialExecutionContext>()?.tutorialSystemData != null));
			RunUntil(() => false, 0.5);
			Application.logMessageReceived -= record;
			Assert.Empty(errors);
			var model = Model();
			Assert.Equal(12, model.catalog.units.Length);
			Assert.Equal(1, model.profileController.profile.journeyStepId);
			Assert.Equal(GameViews.Journey, model.viewController.current);
			Assert.Equal(model.userInfo.userId.ToString(), PlayerPrefs.GetString("127.0.0.1.userId"));
			Assert.Contains("user.create", _server.receivedMethods);
			Assert.DoesNotContain("session.start", _server.receivedMethods);
		}

		[Fact]
		public void BackReturnsToTheViewBefore()
		{
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")));
			// The loaded view is not stacked (ViewLoader): the stack holds Loading over the controller's MainMenu.
			Model().viewController.Back();
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu")));
			Model().viewController.Back();
			RunUntil(() => false, 1);
			Assert.True(ActiveSceneIs("MainMenu"));
		}

		[Fact]
		public void ReturningUserWhoseJourneyIsOverStartsASessionInTheMainMenu()
		{
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")), "first: " + string.Join(",", _server.receivedMethods));
			var profile = Model().profileController.profile;
			while (profile.journeyStepId != 0)
			{
				int step = profile.journeyStepId;
				Model().journeyController.CompleteCurrentStep();
				Assert.True(RunUntil(() => profile.journeyStepId != step));
			}
			long userId = Model().userInfo.userId;
			PlayerPrefs.Save();

			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu")), string.Join(",", _server.receivedMethods));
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
