/*
 * Stages of the battle scene with explicit values. Undefined is 0, so a default-initialised field
 * reads as Undefined. The opponent sub-stages are 31 and 32.
 */
namespace UI.Battle
{
    public enum BattleSceneStates
    {
        Undefined         = 0,
        StageSelectCard   = 1,
        StageBattle       = 2,
        StageOpponent     = 3,
        StageM3           = 4,
        StageMove         = 5,
        StageOpponentCardSelect = 31,
        StageOpponentMoveUnits = 32
    }
}
