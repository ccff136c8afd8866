/*
 * Base tutorial step that switches the scene's only CollectionItemsPagesController to a faction
 * chosen by the subclass. It waits frame by frame until the controller reports that the switch is
 * done, then passes the resulting current page to an optional follow-up coroutine. The other card
 * steps call the static lookup to reach the same controller. Subclasses supply
 * GetInterestedFactionId and may override AdditionalWorkOnCurrentPage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UI.Collection;

namespace Tutorial.EventTriggers.Cards
{
    public abstract class SwitchCollectionItemsPagesToFaction : TutorialStep
    {
        protected override IEnumerator PlayCorotine(Base.ITutorialExecutionContext executionContext)
        {
            CollectionItemsPagesController controller = GetCollectionItemsPagesController();
            bool isCompleted = false;
            // GetInterestedFactionId is called here, so any exception it throws stops the step
            // before the switch begins.
            controller.SetToFaction(GetInterestedFactionId(), delegate
                                                              {
                                                                  isCompleted = true;
                                                              });
            // This wait has no time cap, unlike the scroll step. It ends only when SetToFaction
            // calls its callback.
            while (!isCompleted)
            {
                yield return null;
            }
            // The page is read after the switch, so the follow-up gets the new faction page and
            // not the one shown before.
            var currentPage = controller.GetCurrentPage();
            yield return AdditionalWorkOnCurrentPage(currentPage);
        }

        /// <summary>
        /// Searches the scene for active controllers. Finding none or more than one throws, so
        /// exactly one must exist.
        /// </summary>
        [NotNull]
        public static CollectionItemsPagesController GetCollectionItemsPagesController()
        {
            CollectionItemsPagesController[] array = UnityEngine.Object.FindObjectsOfType<CollectionItemsPagesController>();
            if (array.IsNullOrEmpty())
            {
                throw new System.InvalidOperationException("Cant find CollectionItemsPagesController");
            }

            if (array.Length > 1)
            {
                throw new System.InvalidOperationException("More than one CollectionItemsPagesController found");
            }

            var collectionItemsPagesController = array[0];
            return collectionItemsPagesController;
        }
        
        protected abstract int GetInterestedFactionId();

        /// <summary>
        /// By default the follow-up does nothing and ends at once.
        /// </summary>
        protected virtual IEnumerator AdditionalWorkOnCurrentPage(CollectionWindowItems currentPage)
        {
            yield break;
        }
    }
}
