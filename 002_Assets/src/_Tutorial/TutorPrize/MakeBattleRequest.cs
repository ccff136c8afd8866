/*
 * Tutorial step that sends a battle request built from the global game model, then yields one
 * frame.
 */
using System.Collections;

using Components.StartBattle;

using Main;

namespace Tutorial.TutorPrize
{
	public class MakeBattleRequest : TutorialStep
	{
		protected override IEnumerator PlayCorotine(Tutorial.Base.ITutorialExecutionContext executionContext)
		{
			var model = Game.GetModel();
			var battleRequestor = new BattleRequestor(model);
			battleRequestor.MakeRequest();
			yield return null;
		}
	}
}
