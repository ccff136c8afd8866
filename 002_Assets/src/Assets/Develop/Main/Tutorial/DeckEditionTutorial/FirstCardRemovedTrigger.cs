/*
 * Tutorial trigger that fires OnTrigger when DeckEditionModeTutorial reports that the first card
 * in the deck was tapped for removal, listening from StartListenGameEvents until
 * StopListenGameEvents; Reset does nothing because no state is kept.
 */
using System;
using Tutorial.Base;
using Tutorial.Deck;

namespace Tutorial.DeckEditionTutorial
{
    public class FirstCardRemovedTrigger : IGameEventTriger
    {
        public Action OnTrigger { get; set; }
        
        public void StartListenGameEvents()
        {
            DeckEditionModeTutorial.FirstCardInDeckWasRemoved += OnCardRemoved;
        }

        public void StopListenGameEvents()
        {
            DeckEditionModeTutorial.FirstCardInDeckWasRemoved -= OnCardRemoved;
        }

        public void Reset() {}

        private void OnCardRemoved()
        {
            OnTrigger.Fire();
        }
    }
}
