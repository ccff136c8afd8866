using System.Linq;
using NorleTia.WinSystem;
using UI.Journey;
using UI.Windows.Match3.Wnd.CardCraft;
using UI.Windows.Match3.Wnd.OpenChest;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;
using User;
using Xunit;

namespace Game.Tests
{
	/// <summary>The journey from a new user's start: the Journey scene plays the step the profile names.</summary>
	public class JourneyTests : StartedGameTest
	{
		/// <summary>
		/// True only while the dialogue is shown and one of its labels has exactly this text, so a
		/// hidden dialogue that still holds old text does not count.
		/// </summary>
		static bool Says(JourneyDialogue dialogue, string text)
		{
			return dialogue.isShown && dialogue.GetComponentsInChildren<UILabel>().Any(label => label.text == text);
		}

		/// <summary>
		/// The first step: its dialogue, the choice of the start epic card (user.unit.epicChoice), a last dialogue, and
		/// the step finished (user.journey.stepFinish): the journey moves on to its battle step, whose dialogue plays and
		/// whose map button asks for the battle.
		/// </summary>
		[Fact]
		public void ChooseFactionStepSendsTheEpicChoiceAndTheJourneyMovesOn()
		{
			BootNewUser();
			var model = Model();
			var dialogue = Object.FindObjectOfType<JourneyScenarioPlayer>().GetComponentInChildren<JourneyDialogue>();
			Assert.True(RunUntil(() => Says(dialogue, "Welcome, commander. Choose the side you fight for.")));
			dialogue.Tap();
			WndSelectFaction window = null;
			// The window is assigned inside the condition, so it holds the found window once the
			// wait succeeds.
			Assert.True(RunUntil(() => (window = WinManager.instance.allShowingWindows.OfType<WndSelectFaction>().FirstOrDefault()) != null));

			window.ShowInfoRight(); // the other side's card, in the card's window
			WndCardCraft info = null;
			Assert.True(RunUntil(() => (info = WinManager.instance.allShowingWindows.OfType<WndCardCraft>().FirstOrDefault()) != null));
			// The card window is closed, and its closing waited for, before the choice is made on
			// the faction window.
			info.TryClose();
			Assert.True(RunUntil(() => !WinManager.instance.allShowingWindows.OfType<WndCardCraft>().Any()));
			window.SelectLeft(); // the Order's epic card
			// The card id and the sent value must both be 105: one copy of the card in the
			// collection and a single epicChoice request carrying it.
			Assert.True(RunUntil(() => model.profileController.collectionInfo.userUnits.GetItemCount(105) == 1));
			Assert.Equal(105, (int)server.Received("user.unit.epicChoice").Single()["value"]);
			Assert.True(RunUntil(() => Says(dialogue, "A fine choice. Your journey begins.")));
			// The step is not finished by the choice itself; only the tap on the last dialogue
			// sends stepFinish.
			Assert.Empty(server.Received("user.journey.stepFinish"));

			dialogue.Tap();
			// The tap finishes step 1, and the profile's step then becomes 2.
			Assert.True(RunUntil(() => model.profileController.profile.journeyStepId == 2));
			Assert.Equal(1, (int)server.Received("user.journey.stepFinish").Single()["stepId"]);
			Assert.True(RunUntil(() => Says(dialogue, "Goblins at the gate! Take them on.")));
			dialogue.Tap();
			Assert.True(RunUntil(() => !dialogue.isShown));
			// Single throws unless exactly one button has orderId 2.
			Object.FindObjectsOfType<JourneyStepButton>().Single(b => b.orderId == 2).StartBattle();
			Assert.True(RunUntil(() => server.Received("battle.start.pvp.request").Count > 0));
			// No exception was reported to the server along the way.
			Assert.Empty(server.Received("system.exception.create"));
		}

		/// <summary>
		/// The last step: its final dialogue, then the reward, a chest of the deck the journey gives (the server gives it
		/// as the journey reaches that step), taken with the chest window's button; the step finished ends the journey:
		/// its window, whose close loads the MainMenu.
		/// </summary>
		[Fact]
		public void FinalStepGivesTheRewardDecksChestAndEndsTheJourneyInTheMainMenu()
		{
			BootNewUser();
			var model = Model();
			var profile = model.profileController.profile;
			// Each completion waits for the step id to change before the next, so no step is
			// completed twice.
			while (profile.journeyStepId != 4)
			{
				int step = profile.journeyStepId;
				model.journeyController.CompleteCurrentStep();
				Assert.True(RunUntil(() => profile.journeyStepId != step));
			}
			// The second deck is the one the server gives as the journey reaches step 4.
			Assert.True(RunUntil(() => model.profileController.deckController.decks.Length == 2));

			// The true argument includes the final dialogue while it is still inactive.
			var final = Object.FindObjectOfType<JourneyScenarioPlayer>().GetComponentInChildren<JourneyFinalDialogue>(true);
			Assert.True(RunUntil(() => final.gameObject.activeInHierarchy
				&& final.GetComponentsInChildren<UILabel>().Any(label => label.text == "The road ahead is yours.")));
			final.Tap();
			OpenChestWindow chest = null;
			Assert.True(RunUntil(() => (chest = WinManager.instance.allShowingWindows.OfType<OpenChestWindow>().FirstOrDefault()) != null
				&& chest.transform.Find("Reward").childCount > 0));
			chest.GetReward();

			// A step id of 0 marks the journey as ended.
			Assert.True(RunUntil(() => profile.journeyStepId == 0));
			// Last, because every earlier step sent its own stepFinish.
			Assert.Equal(4, (int)server.Received("user.journey.stepFinish").Last()["stepId"]);
			JourneyFinishedWindow finished = null;
			Assert.True(RunUntil(() => (finished = WinManager.instance.allShowingWindows.OfType<JourneyFinishedWindow>().FirstOrDefault()) != null));
			finished.TryClose();
			Assert.True(RunUntil(() => ActiveSceneIs("MainMenu")));
			Assert.Empty(server.Received("system.exception.create"));
		}
	}
}
