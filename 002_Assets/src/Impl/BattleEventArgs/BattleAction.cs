/*
 * The kinds of battle action, with None as the zero value.
 */
namespace Model
{
    public enum BattleAction
    {
        None,
        Match3Move,
        UnitChoose,
        UnitMove
    }
}
