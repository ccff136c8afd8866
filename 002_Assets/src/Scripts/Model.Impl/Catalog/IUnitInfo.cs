/*
 * A catalog unit's read-only data on top of its visual info: visibility, veteran and dust flags,
 * sell and buy prices, id, type, faction and arena ids, texts, board move and placement, abilities
 * and message codes.
 */
namespace Model
{
    public interface IUnitInfo : IUnitVisualInfo
    {
        bool isVisible { get; }
        bool isVeteran { get; }
        bool isDustable { get; }
        int sellPrice { get; }
        int buyPrice { get; }

        int id { get; }

        UnitType type { get; }

        int factionId { get; }
        int arenaId { get; }

        string title { get; }
        string description { get; }

        UnitBoardMove boardMove { get; }
        UnitBoardPlace boardAdd { get; }

        IUnitAbility[] abilities { get; }

        string[] messageCodes { get; }
    }
}
