/*
 * Switch step that picks the lowest faction id among the player's excess-unit entries whose dust
 * sell prices sum above zero, and then resets that page's scroll.
 */
using System.Collections;
using System.Linq;
using Main;
using UI.Collection;
using User;

namespace Tutorial.EventTriggers.Cards
{
    public class SwitchToFactionPageThatHaveExcessCards : SwitchCollectionItemsPagesToFaction
    {
        protected override int GetInterestedFactionId()
        {
            // Entries whose dust sums to zero are skipped. Sorting by factionId makes the choice
            // predictable: positive entries for factions 3 and 1 give 1.
            IExcessOfUnitsCost excessUnit = Game.GetModel().profileController.collectionInfo.userUnits.excessInfo
                                                .Where(e => e.excessOfUnitsCost.Sum(f => f.sellPriceInDust) > 0)
                                                .OrderBy(x => x.factionId)
                                                .FirstOrDefault();
            // Whenever WhenYouCanDisenchantExcessCards sees a positive total, at least one entry
            // must be positive, so a match exists here.
            if(excessUnit == null)
                throw new System.InvalidOperationException("Wrong initial condition");
            
            return excessUnit.factionId;
        }

        protected override IEnumerator AdditionalWorkOnCurrentPage(CollectionWindowItems currentPage)
        {
            currentPage.ResetScroll();
            yield break;
        }
    }
}
