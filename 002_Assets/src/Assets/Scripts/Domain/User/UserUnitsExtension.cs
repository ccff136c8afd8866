/*
 * Lookups into the user's units by unit id, all built on one FirstOrDefault scan.
 */
using System.Linq;
using JetBrains.Annotations;

namespace User
{
    public static class UserUnitsExtension
    {
        [CanBeNull]
        public static IUserUnitItemInfo GetItemById([NotNull] this IUserUnits units, int unitId)
        {
            // The first match wins, so a repeated unit id hides later entries; gives null when
            // none matches.
            return units.FirstOrDefault(x => x.unit.id == unitId);
        }

        public static int GetItemCount([NotNull] this IUserUnits units, int unitId)
        {
            var item = units.GetItemById(unitId);
            return item != null ? item.quantity : 0;
        }

        public static bool ContainsItem([NotNull] this IUserUnits units, int unitId)
        {
            return units.GetItemById(unitId) != null;
        }
    }
}
