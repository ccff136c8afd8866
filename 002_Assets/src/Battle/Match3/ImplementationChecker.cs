/*
 * Builds an ImplementationTest from the initial match-3 state of each non-tutorial battle, then
 * feeds it every final and partial user turn and every color-change battle action; Reset drops it.
 */
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components.Test;
using Model;

namespace Battle.Match3
{
	public class ImplementationChecker : BattleHandler
	{
		[CanBeNull]
		private ImplementationTest _implementationTest;

		public override void Reset()
		{
			base.Reset();
			_implementationTest = null;
		}

		public override void OnInitialState(IBattleState battle, ICompositeOfAnimations animations)
		{
			base.OnInitialState(battle, animations);
			// In a tutorial no new test is created, so events are recorded only if an earlier test
			// still exists.
			if (battle.gameType == GameTypes.Tutorial) return;

			_implementationTest = new ImplementationTest(battle.match3State);
		}

		public override void OnUserMatch3FinalTurn(IUserMatch3FinalTurn turn, ICompositeOfAnimations animations)
		{
			base.OnUserMatch3FinalTurn(turn, animations);

			if (_implementationTest != null) _implementationTest.AddTurn(turn);
		}

		public override void OnUserMatch3PartialTurn(IUserMatch3PatrialTurn turn, ICompositeOfAnimations animations)
		{
			base.OnUserMatch3PartialTurn(turn, animations);

			if (_implementationTest != null) _implementationTest.AddTurn(turn);
		}

		public override void OnBattleActions(IBattleActions abilities, ICompositeOfAnimations animations)
		{
			base.OnBattleActions(abilities, animations);

			if (_implementationTest == null) return;
			// Only ColorsChange actions are passed on, each converted by GetColorChangeInfo.
			foreach (var a in abilities.actions.Where(x => x.action == BattleActionType.ColorsChange))
				_implementationTest.AddColorChange(a.GetColorChangeInfo());
		}
	}
}
