/*
 * Fires OnTrigger for each received battle state whose game type is Tutorial, just as
 * TriggerBattleStateGameType does when given GameTypes.Tutorial.
 */
using Battle;
using Model;

namespace Tutorial.EventTriggers
{
    public class TriggerBattleStateGameTypeIsTutorial : TriggerWithBattleSystemEvents
    {
        protected override void SubscribeTo(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.BattleStateReceived += OnBatteState;
        }

        protected override void UnsubscribeFrom(BattleSystemEvents battleSystemEvents)
        {
            battleSystemEvents.BattleStateReceived -= OnBatteState;
        }

        private void OnBatteState(IBattleState obj)
        {
            // States of any other game type are ignored.
            if (obj.gameType == GameTypes.Tutorial)
                OnTrigger.Fire();
        }
    }
}
