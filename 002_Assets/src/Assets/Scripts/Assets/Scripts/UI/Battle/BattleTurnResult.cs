/*
 * Wraps one turn's battle actions and reads the acting player's id from them on each access.
 */
using Model;

namespace UI.Battle {
    public sealed class BattleTurnResult {
        public readonly IBattleActions BattleActions;
        public long playerId { get { return BattleActions.playerId; } }

        public BattleTurnResult(IBattleActions battleActions) {
            this.BattleActions = battleActions;
        }

    }
}
