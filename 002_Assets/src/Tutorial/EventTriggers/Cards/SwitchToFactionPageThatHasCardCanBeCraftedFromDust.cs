/*
 * Switch step that picks the faction of the first card UnitsSortRules reports as craftable, the
 * same card the highlight and scroll steps look for, and then resets the new page's scroll. It
 * throws when nothing is craftable.
 */
using System.Collections;
using Main;
using Model;
using UI.Collection;

namespace Tutorial.EventTriggers.Cards
{
    public class SwitchToFactionPageThatHasCardCanBeCraftedFromDust : SwitchCollectionItemsPagesToFaction
    {
        protected override int GetInterestedFactionId()
        {
            IUnitInfo card = UnitsSortRules.GetCardThatCanBeCraftedByDefault(Game.GetModel().profileController.collectionInfo);
            if (card == null)
            {
                throw new System.InvalidOperationException("Initial conditions are not met.");
            }

            return card.factionId;
        }

        protected override IEnumerator AdditionalWorkOnCurrentPage(CollectionWindowItems currentPage)
        {
            // Puts the new page back at its reset scroll position instead of wherever it was last
            // left.
            currentPage.ResetScroll();
            yield break;
        }
    }
}
