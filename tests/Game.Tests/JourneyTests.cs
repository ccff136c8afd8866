using System.Linq;
using NorleTia.WinSystem;
using UI.Journey;
using UI.Windows.Match3.Wnd.SelectFaction;
using UnityEngine;
using User;
using Xunit;

namespace Game.Tests
{
	/// <summary>The journey from a new user's start: the Journey scene plays the step the profile names.</summary>
	public class JourneyTests : StartedGameTest
	{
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
			Assert.True(RunUntil(() => (window = WinManager.instance.allShowingWindows.OfType<WndSelectFaction>().FirstOrDefault()) != null));

			window.SelectLeft(); // the Order's epic card
			Assert.True(RunUntil(() => model.profileController.collectionInfo.userUnits.GetItemCount(105) == 1));
			Assert.Equal(105, (int)server.Received("user.unit.epicChoice").Single()["value"]);
			Assert.True(RunUntil(() => Says(dialogue, "A fine choice. Your journey begins.")));
			Assert.Empty(server.Received("user.journey.stepFinish"));

			dialogue.Tap();
			Assert.True(RunUntil(() => model.profileController.profile.journeyStepId == 2));
			Assert.Equal(1, (int)server.Received("user.journey.stepFinish").Single()["stepId"]);
			Assert.True(RunUntil(() => Says(dialogue, "Goblins at the gate! Take them on.")));
			dialogue.Tap();
			Assert.True(RunUntil(() => !dialogue.isShown));
			Object.FindObjectsOfType<JourneyStepButton>().Single(b => b.orderId == 2).StartBattle();
			Assert.True(RunUntil(() => server.Received("battle.start.pvp.request").Count > 0));
			Assert.Empty(server.Received("system.exception.create"));
		}
	}
}
