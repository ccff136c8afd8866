/*
 * Tutorial step that scrolls the current collection page to the first craftable card and waits for
 * the scroll to end before the step completes. The wait ends when the scroll callback runs or
 * after two seconds of real time, whichever comes first, so a callback that never arrives cannot
 * hold the tutorial back.
 */
using System.Collections;
using Main;
using Model;
using UI.Collection;
using Tutorial.Base;
using System.Diagnostics;

namespace Tutorial.EventTriggers.Cards
{
    public class ScrollToCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            CollectionItemsPagesController pagesController = SwitchCollectionItemsPagesToFaction.GetCollectionItemsPagesController();
            CollectionWindowItems currentPage = pagesController.GetCurrentPage();
            IUnitInfo card = UnitsSortRules.GetCardThatCanBeCraftedByDefault(Game.GetModel().profileController.collectionInfo);
            if (card == null)
            {
                throw new System.InvalidOperationException("Initial conditions are not met.");
            }
            bool isFinished = false;
            // Stopwatch measures wall-clock time, so Unity's time scale does not affect the cap.
            var failSafeTimer = Stopwatch.StartNew();
            currentPage.ScrollToCardWithId(card.id, 4f,
                                           delegate
                                           {
                                               isFinished = true;
                                           }
                                          );
            // This is checked once per frame. With the 2 second cap, the step may finish before a
            // longer scroll has ended.
            while (!isFinished && failSafeTimer.Elapsed.TotalSeconds < 2)
            {
                yield return null;
            }
        }
    }
}
