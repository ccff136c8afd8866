/*
 * Fixed sample data for battle UI tests: unit name strings, two colour-demand arrays and two unit
 * move descriptions. Nothing here is computed, and callers read the public static fields directly.
 * The arrays are shared mutable objects, so a test that edits an element changes it for every
 * later reader in the same session.
 */
namespace UI.Battle.Test
{
    public static class UITestData
    {
        public static string[] unitNames =
        {
            "lizard_samurai",
            "lizard_scout",
            "dragon_scout",
            "toad_pikeman",
            "salamander_swordsman",
        };
			
        /// <summary>
        /// Five demands, one per colour, with counts 2, 1, 3, 12 and 1 (19 in total); Yellow's 12
        /// is far above the rest.
        /// </summary>
        public static Model.UnitColorDemand[] testColorDemand1 =
        {
            new Model.UnitColorDemand
            {
                color = M3.Colors.Blue,
                count = 2,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Green,
                count = 1,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Red,
                count = 3,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Yellow,
                count = 12,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Violet,
                count = 1,
            }
        };

        /// <summary>
        /// Three colours only, Green, Red and Violet, the same colours as the first set minus Blue
        /// and Yellow; Violet asks for 2 here instead of 1.
        /// </summary>
        public static Model.UnitColorDemand[] testColorDemand2 =
        {
            new Model.UnitColorDemand
            {
                color = M3.Colors.Green,
                count = 1,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Red,
                count = 3,
            },

            new Model.UnitColorDemand
            {
                color = M3.Colors.Violet,
                count = 2,
            }
        };

        /// <summary>
        /// The allowed cells form a 3 by 2 block, with x from 0 to 2 and y from 0 to 1, six points
        /// in all.
        /// </summary>
        public static Model.UnitMoveInfo testMoveInfo1 = new Model.UnitMoveInfo
        {
            id = 1,
            allowedCells = new[]
            {
                new M3.Point(0, 0),
                new M3.Point(1, 0),
                new M3.Point(2, 0),
                new M3.Point(0, 1),
                new M3.Point(1, 1),
                new M3.Point(2, 1),
            },
        };

        /// <summary>
        /// Same six cells as testMoveInfo1; only the id differs.
        /// </summary>
        public static Model.UnitMoveInfo testMoveInfo2 = new Model.UnitMoveInfo
        {
            id = 2,
            allowedCells = new[]
            {
                new M3.Point(0, 0),
                new M3.Point(1, 0),
                new M3.Point(2, 0),
                new M3.Point(0, 1),
                new M3.Point(1, 1),
                new M3.Point(2, 1),
            },
        };
    }
}
