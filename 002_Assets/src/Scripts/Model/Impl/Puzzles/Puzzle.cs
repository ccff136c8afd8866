/*
 * Immutable definition of one puzzle: its id, the chest prototype given as a reward, the colour
 * demands that make up the goal, and an array of steps values.
 */
using Model.Chest;
using Model.Puzzles;

namespace Model.Impl.Puzzles
{
    public class Puzzle : IPuzzle
    {

        public Puzzle(int id, IChestPrototype reward, UnitColorDemand[] goal, int[] steps)
        {
            this.id = id;
            this.goal = goal;
            this.steps = steps;
            this.reward = reward;
        }

        public int id { get; private set; }
        public int[] steps { get; private set; }
        public IChestPrototype reward { get; private set; }
        public UnitColorDemand[] goal { get; private set; }
    }
}
