/*
 * Fires once the dust sell prices across all excess-unit entries add up to more than zero. For
 * example, entries of 0 and 15 dust total 15, which fires.
 */
using System.Linq;
using User;

namespace Tutorial.EventTriggers.Cards
{
    public class WhenYouCanDisenchantExcessCards : TriggerWithCollectionInfo
    {
        protected override bool IsConditionsAreMet(UserCollectionInfo collectionInfo)
        {
            bool result = collectionInfo.userUnits.excessInfo.Sum(x => x.excessOfUnitsCost.Sum(y => y.sellPriceInDust)) > 0;
            return result;
        }
    }
}
