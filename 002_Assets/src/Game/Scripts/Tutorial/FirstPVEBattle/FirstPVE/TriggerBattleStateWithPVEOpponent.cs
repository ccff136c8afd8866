/*
 * Fires on each battle state of a PVE base game while the PVE system has the given opponent
 * current, fixed and undefeated-list not exhausted. It has no latch, so it can fire on every state
 * until FirstPVE records the opponent as completed.
 */
using System;
using System.Linq;
using Battle;
using Main;
using Model;
using Tutorial.EventTriggers;

namespace Tutorial.FirstPVEBattle
{
    public class TriggerBattleStateWithPVEOpponent : TriggerWithBattleSystemEvents
    {
        private readonly int _opponentId;

        public TriggerBattleStateWithPVEOpponent(int opponentId)
        {
            this._opponentId = opponentId;
        }

        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.BattleStateReceived += new Action<IBattleState>(this.OnBatteState);
        }

        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.BattleStateReceived -= new Action<IBattleState>(this.OnBatteState);
        }

        private static bool IsNeededPVESystemState(int opponentId)
        {
            IPVESystem pveSystem = Game.GetModel().pveSystem;
            // Rejects when there is no PVE state, when the opponent can still be changed, or when
            // every opponent is defeated. All on an empty list is true, so no opponents also
            // rejects.
            if (pveSystem.state == null || pveSystem.state.canChangeOpponent || pveSystem.state.opponents.All(x => x.isDefeated))
                return false;
            if (pveSystem.state.currentOpponent.id != opponentId)
                return false;
            // Example: opponentId 2 with current opponent 2, not yet in FirstPVE's set, gives
            // true. After MarkOpponentTutorialAsCompleted(2) it gives false.
            return !FirstPVE.IsOpponentTutorialCompletedThisSession(opponentId);
        }

        private void OnBatteState(IBattleState obj)
        {
            if (obj.gameType != GameTypes.PveBase || !IsNeededPVESystemState(this._opponentId))
                return;
            this.OnTrigger.Fire();
        }
    }
}
