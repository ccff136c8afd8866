using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	/// <summary>The program's start, as the host joins it, against the game server stand-in on a free loopback port.</summary>
	public class BootTests : StartedGameTest
	{
		[Fact]
		public void NewUserBootsToTheJourney()
		{
			// Engine errors that are only logged, and not thrown, are collected here so that they
			// still fail the test.
			var errors = new List<string>();
			Application.LogCallback record = (message, stack, type) =>
			{
				if (type == LogType.Exception || type == LogType.Error) errors.Add(message);
			};
			Application.logMessageReceived += record;
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")
				&& UnityEngine.Object.FindObjectOfType<Tutorial.TutorialExecutionContext>()?.tutorialSystemData != null));
			// Runs the loop half a second longer, so errors logged just after the scene loads are
			// recorded before the callback is removed.
			RunUntil(() => false, 0.5);
			Application.logMessageReceived -= record;
			Assert.Empty(errors);
			var model = Model();
			Assert.Equal(12, model.catalog.units.Length);
			Assert.Equal(1, model.profileController.profile.journeyStepId);
			Assert.Equal(GameViews.Journey, model.viewController.current);
			Assert.Equal(model.userInfo.userId.ToString(), PlayerPrefs.GetString("127.0.0.1.userId"));
			Assert.Contains("user.create", server.receivedMethods);
			Assert.DoesNotContain("session.start", server.receivedMethods);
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
			// A second Back must leave MainMenu in place; the extra second lets any late scene
			// change show.
			RunUntil(() => false, 1);
			Assert.True(ActiveSceneIs("MainMenu"));
		}

		[Fact]
		public void ReturningUserWhoseJourneyIsOverStartsASessionInTheMainMenu()
		{
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("Journey")), "first: " + string.Join(",", server.receivedMethods));
			var profile = Model().profileController.profile;
			// Waits after each step for its id to change, so every completion has come back before
			// the next one starts.
			while (profile.journeyStepId != 0)
			{
				int step = profile.journeyStepId;
				Model().journeyController.CompleteCurrentStep();
				Assert.True(RunUntil(() => profile.journeyStepId != step));
			}
			long userId = Model().userInfo.userId;
			PlayerPrefs.Save();

			// Restarts the engine on the same data folder, so the saved userId makes this a
			// returning user.
			EngineLoop.Reset(dataFolder, GameRoot);
			StartEngine();
			PressStart("127.0.0.1");
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu")), string.Join(",", server.receivedMethods));
			Assert.Equal(userId, Model().userInfo.userId);
			Assert.Single(server.receivedMethods, m => m == "user.create");
			Assert.Contains("session.start", server.receivedMethods);
		}

		[Fact]
		public void EmptyHostIsRefusedAndNothingConnects()
		{
			Assert.Throws<ArgumentException>(() => PressStart(""));
			// Runs the loop briefly so that any late request would still reach the server record.
			RunUntil(() => false, 0.5);
			Assert.Empty(server.receivedMethods);
		}
	}
}
