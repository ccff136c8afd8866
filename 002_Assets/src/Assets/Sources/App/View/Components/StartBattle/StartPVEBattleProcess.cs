/*
 * Variant of the battle start component that uses PVEBattleRequestor, so the request targets a PVE
 * opponent.
 */
using System;
using JetBrains.Annotations;

namespace Components.StartBattle
{
	public class StartPVEBattleProcess : StartBattleProcess
	{
		[UsedImplicitly]
		public override void StartBattleRequest()
		{
			var modelLocal = ModelProvider.GetModel();
			if (modelLocal == null)
			{
				throw new InvalidOperationException("modelLocal");
			}
			var requestor = new PVEBattleRequestor(modelLocal);
			requestor.MakeRequest();
		}
	}
}
