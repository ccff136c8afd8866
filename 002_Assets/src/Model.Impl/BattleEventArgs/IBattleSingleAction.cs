/*
 * One action: unit id, batch number, action type and source object.
 */
namespace Model
{
    using NorleTia;

    public interface IBattleSingleAction
    {
        int unitId { get; }

        int batch { get; }

        BattleActionType action { get; }

        IObject sourceObject { get; }
    }
}
