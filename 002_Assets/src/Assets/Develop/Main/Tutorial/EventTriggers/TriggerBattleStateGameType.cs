/*
 * Battle trigger that fires OnTrigger whenever a received battle state has the game type given to
 * the constructor; states of other types are ignored.
 */
using Model;
using Battle;

namespace Tutorial.EventTriggers
{
    public class TriggerBattleStateGameType : TriggerWithBattleSystemEvents
    {
        private readonly GameTypes _gameType;

        public TriggerBattleStateGameType(GameTypes gameType)
        {
            _gameType = gameType;
        }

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
            // Fires on every matching state received, not only the first.
            if (obj.gameType == _gameType)
                OnTrigger.Fire();
        }
    }
}
