/*
 * Tutorial trigger that fires OnTrigger on each EditCurrentDeckTutorial deck selection between
 * StartListenGameEvents and StopListenGameEvents, ignoring the deck id.
 */
using System;
using Tutorial.Base;

namespace Tutorial.Deck
{
    public class TriggerCurrentDeckSelected : IGameEventTriger
    {
        public Action OnTrigger { get; set; }

        public void StartListenGameEvents()
        {
            EditCurrentDeckTutorial.DeckSelected += OnDeckSelected;
        }

        public void StopListenGameEvents()
        {
            EditCurrentDeckTutorial.DeckSelected -= OnDeckSelected;
        }

        public void Reset() { }

        protected virtual void OnDeckSelected(int obj)
        {
            OnTrigger.Fire();
        }
    }
}
