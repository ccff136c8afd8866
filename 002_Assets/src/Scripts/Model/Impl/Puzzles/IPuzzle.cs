/*
 * A puzzle's id, step values, reward chest prototype and color goals.
 */
using Model.Chest;

namespace Model.Puzzles
{
    public interface IPuzzle
    {
        int id { get; }
        int[] steps { get; }
        IChestPrototype reward { get; }
        UnitColorDemand[] goal { get; }
    }
}
