/*
 * Battle requestor that starts a PVE request against an opponent taken from the model's PVE state.
 * It keeps the state's current opponent unless that one is defeated. In that case it takes the
 * first undefeated opponent in list order. It throws when the state is unknown or every opponent
 * is defeated.
 */
using JetBrains.Annotations;
using System;
using System.Linq;
using UnityEngine;
using Model;
using User;

namespace Components.StartBattle
{
	public class PVEBattleRequestor : BattleRequestor
	{
		public PVEBattleRequestor([NotNull] IGameModel model) : base(model) { }

		protected override void PostStartRequest(IBattleRequest context)
		{
			var state = model.pveSystem.state;
			if(state == null)
			{
				throw new InvalidOperationException("PVE State not known.");
			}

			//Выбираем не побежденного оппонента
			IPVEOpponent currentOpponent = state.currentOpponent;
			if(currentOpponent.isDefeated)
			{
				currentOpponent = state.opponents.FirstOrDefault(x => !x.isDefeated);
			}
			if(currentOpponent == null)
			{
				throw new InvalidOperationException("All opponents is defeated");
			}

			context.StartPVERequest(currentOpponent);
		}
	}
}
