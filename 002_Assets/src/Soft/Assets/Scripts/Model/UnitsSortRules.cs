/*
 * Orders units by mana, then rarity, then title, and uses that order to pick the first catalog
 * unit the user could craft right now.
 */
using System;
using System.Linq;
using NorleTia;
using NorleTia.Collections;
using JetBrains.Annotations;
using User;

namespace Model
{
    public static class UnitsSortRules
    {
        /// <summary>
        /// Compares the catalog units behind two collection items; both items must be non-null.
        /// </summary>
        public static int CompareUnitsByManaRarityAndName ([NotNull] IUserUnitItemInfo x, [NotNull] IUserUnitItemInfo y)
        {
            if (x == null)
            {
                throw new ArgumentNullException ("x");
            }

            if (y == null)
            {
                throw new ArgumentNullException ("y");
            }

            IUnitInfo unit1 = x.unit, unit2 = y.unit;
            return CompareUnitsByManaRarityAndName (unit1, unit2);
        }

        public static int CompareUnitsByManaRarityAndName([NotNull] IUnitInfo unit1, [NotNull] IUnitInfo unit2)
        {
            if (unit1 == null)
            {
                throw new ArgumentNullException ("unit1");
            }

            if (unit2 == null)
            {
                throw new ArgumentNullException ("unit2");
            }

            // Ascending order: mana 2 comes before mana 3, and with equal mana, rarity 1 comes
            // before rarity 2. Only then do titles decide, compared ordinally, so uppercase
            // letters sort before lowercase.
            if (unit1.mana > unit2.mana)
                return 1;
            if (unit1.mana < unit2.mana)
                return -1;

            if (unit1.rarity > unit2.rarity)
                return 1;
            if (unit1.rarity < unit2.rarity)
                return -1;

            return string.Compare(unit1.title, unit2.title, StringComparison.Ordinal);
        }

        [CanBeNull]
        public static IUnitInfo GetCardThatCanBeCraftedByDefault([NotNull] this UserCollectionInfo collectionInfo)
        {
            // A unit qualifies when it is available for the arena and dustable, the user owns
            // fewer copies than its rarity allows, and its buy price fits the dust for its
            // faction. The filters run lazily when FirstOrDefault enumerates.
            var orderedByManaRarityName =
                collectionInfo.catalog.units.Where(u => {
                    return collectionInfo.AvailableByArena(u) && u.isDustable;
                }).Where(u => {
                    return collectionInfo.userUnits.GetItemCount(u.id) < collectionInfo.MaxCardsByRarity(u.rarity);
                }).Where(u => {
                    return u.buyPrice <= collectionInfo.GetDustAmountForFaction(u.factionId);
                });

            var orderd = orderedByManaRarityName.OrderBy( u => u, new ComparisonToComparerAdapter<IUnitInfo>(CompareUnitsByManaRarityAndName));
            
            // Null when no unit passes all the filters.
            return orderd.FirstOrDefault();
        }
    }
}
