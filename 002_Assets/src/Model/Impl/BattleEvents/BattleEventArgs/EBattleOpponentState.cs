/*
 * What the opponent is doing, with Undefined as zero.
 */
namespace Model.Impl.BattleEventArgs.OpponentState
{
    public enum EBattleOpponentState
    {
        Undefined,
        Match3,
        UnitMove,
        UnitChoose
    }
}
