/*
 * Reads six integer counts keyed total, common, uncommon, rare, epic and legendary from a config
 * object, with any missing key read as zero. The extension then maps a numeric rarity index onto
 * one of those counts.
 */
using NorleTia;
using JetBrains.Annotations;
using Model.Config;

namespace Model.Impl.Config
{
    public class UnitsInDeck : IUnitsInDeck
    {
        #region IUnitsInDeck implementation

        public UnitsInDeck(IObject obj)
        {
            total = obj.GetInt("total", 0);
            common = obj.GetInt("common", 0);
            uncommon = obj.GetInt("uncommon", 0);
            rare = obj.GetInt("rare", 0);
            epic = obj.GetInt("epic", 0);
            legendary = obj.GetInt("legendary", 0);
        }

        public int total { get; private set; }
        public int common { get; private set; }
        public int uncommon { get; private set; }
        public int rare { get; private set; }
        public int epic { get; private set; }
        public int legendary { get; private set; }

        #endregion
    }

    public static class UnitsInDeckExtension
    {
        /// <summary>
        /// Index 1 through 5 maps to common through legendary, so rareindex 3 returns rare. Any
        /// other index, including 0 or a negative value, returns 0, and total is never returned
        /// here.
        /// </summary>
        public static int MaxCountByRareIndex([NotNull] this IUnitsInDeck unitsInDeck, int rareindex)
        {
            switch (rareindex)
            {
                case 1:
                    return unitsInDeck.common;
                case 2:
                    return unitsInDeck.uncommon;
                case 3:
                    return unitsInDeck.rare;
                case 4:
                    return unitsInDeck.epic;
                case 5:
                    return unitsInDeck.legendary;
            }
            return 0;
        }
    }
}
