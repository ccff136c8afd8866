/*
 * Snapshot of a match-3 board: the random seed, an optional previous seed, the field cells and the
 * colour set. Both public constructors clone the colour array, so the snapshot does not share the
 * caller's array. FromObject rebuilds a state from its serialized form.
 */
using System.Collections.Generic;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;
using M3;

namespace Model.Impl
{
    public class Match3State: IMatch3State
    {
        public int seed { get; private set; }
        public int? seedBefore { get; private set; }

        public Field field { get; private set; }
        public Colors[] colors { get; private set; }

        private Match3State() {}

        public Match3State(IMatch3State state)
        {
            seed = state.seed;
            field = new Field(state.field);
            colors = (Colors[])state.colors.Clone();
            seedBefore = state.seedBefore;
        }

        /// <summary>
        /// seedBefore is left null when a state is built this way.
        /// </summary>
        public Match3State(int seed, Field field, Colors[] colors)
        {
            this.seed = seed;
            this.field = new Field(field);
            this.colors = (Colors[])colors.Clone();
        }

        public static Match3State FromObject([NotNull] IObject serialized)
        {
            if (serialized == null) throw new System.ArgumentNullException("serialized");

            // Numbers are read as 64-bit values and narrowed to int, so values outside the int
            // range wrap around instead of failing.
            int width = (int)serialized.GetInt64("width");
            int height = (int)serialized.GetInt64("height");
            int seed = (int)serialized.GetInt64("seed");
            long? seedBeforeVal = serialized.GetInt64OrNull("seedBefore");
            int? seedBefore = null;
            if (seedBeforeVal != null)
            {
                seedBefore = (int)seedBeforeVal;
            }
            var colors = serialized.GetIntArray("colors").Convert(x => (Colors)x).ToArray();
            IArray field = serialized.GetArray("field");

            var fieldObj = new Field(width, height);
            foreach (Point p in fieldObj.validPoints)
            {
                // The serialized field is indexed by column first: the outer array by x and each
                // inner array by y. For example, cell (2, 5) is read from field[2][5]. Only the
                // new Field's validPoints are filled.
                fieldObj[p] = (Colors)field.GetArray(p.x).GetInt64(p.y);
            }

            return new Match3State
            {
                colors = colors,
                field = fieldObj,
                seed = seed,
                seedBefore = seedBefore
            };
        }
    }
}
