/*
 * User activities reported in battle, with Undefined as zero.
 */
namespace Model.Impl.BattleEventArgs.UserActivity
{
    public enum UserAction
    {
        Undefined,
        UnitView,
        UnitMove
    }
}
