/*
 * Tutorial trigger that fires OnTrigger on each DeckSelectTutorial.DeckSelected event while
 * listening, ignoring the deck id; Reset has no state to clear.
 */
using System;
using Tutorial.Base;

namespace Tutorial.Deck
{
    public class TriggerDeckSelected : IGameEventTriger
    {
        public Action OnTrigger { get; set; }

        public void StartListenGameEvents()
        {
            DeckSelectTutorial.DeckSelected += OnDeckSelected;
        }

        public void StopListenGameEvents()
        {
            DeckSelectTutorial.DeckSelected -= OnDeckSelected;
        }

        public void Reset() { }

        protected virtual void OnDeckSelected(int obj)
        {
            OnTrigger.Fire();
        }
    }
}
