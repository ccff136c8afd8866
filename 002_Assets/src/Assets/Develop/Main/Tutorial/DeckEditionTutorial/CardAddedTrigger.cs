/*
 * Tutorial trigger that fires OnTrigger when DeckEditionModeTutorial reports that the last addable
 * card was tapped, from StartListenGameEvents until StopListenGameEvents; Reset does nothing
 * because no state is kept.
 */
using System;
using Tutorial.Base;
using Tutorial.Deck;

namespace Tutorial.DeckEditionTutorial
{
    public class CardAddedTrigger : IGameEventTriger
    {
        public Action OnTrigger { get; set; }
        
        public void StartListenGameEvents()
        {
            DeckEditionModeTutorial.LastCardWasAdded += OnCardAdded;
        }

        public void StopListenGameEvents()
        {
            DeckEditionModeTutorial.LastCardWasAdded -= OnCardAdded;
        }

        public void Reset() {}

        private void OnCardAdded()
        {
            OnTrigger.Fire();
        }
    }
}
