/*
 * Fires once the collection has any card that UnitsSortRules reports as craftable, which is the
 * same query the card steps use to find their target.
 */
using Model;
using User;

namespace Tutorial.EventTriggers.Cards
{
    public class WhenYouCanCraftCardFromDust : TriggerWithCollectionInfo
    {
        protected override bool IsConditionsAreMet(UserCollectionInfo collectionInfo)
        {
            return UnitsSortRules.GetCardThatCanBeCraftedByDefault(collectionInfo) != null;
        }
    }
}
