/*
 * Tutorial step that takes the first card in the player's collection that UnitsSortRules reports
 * as craftable, finds that card's widget on the collection page now shown, tags it with a
 * TutorialObject named after the card id, and asks the tutorial view to highlight it. It finishes
 * in the same frame it starts. The card is found with the same query the faction-switching step in
 * this folder uses to choose the page.
 */
using System.Collections;
using Main;
using Model;
using UnityEngine;
using UI.Collection;
using Tutorial.Base;

namespace Tutorial.EventTriggers.Cards
{
    public class HighlightCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            CollectionItemsPagesController pagesController = SwitchCollectionItemsPagesToFaction.GetCollectionItemsPagesController();
            CollectionWindowItems currentPage = pagesController.GetCurrentPage();
            IUnitInfo card = UnitsSortRules.GetCardThatCanBeCraftedByDefault(Game.GetModel().profileController.collectionInfo);
            // If nothing in the collection is craftable, the step stops with an exception instead
            // of highlighting nothing.
            if (card == null)
            {
                throw new System.InvalidOperationException("Initial conditions are not met.");
            }
            TutorialObject tutorialObject = currentPage.GetCard(card.id).GetOrAddComponent<TutorialObject>();

            // The name is built from the card id, so card id 42 gives unit.card.42.
            tutorialObject.SetName("unit.card." + card.id);
            executionContext.view.StartHighlight(tutorialObject);
            yield break;
        }
    }
}
