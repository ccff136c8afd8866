/*
 * Trigger that fires each time the scene's only DeckEditionWindow raises OnEditionStarted. Unlike
 * the other common triggers it has no once-only flag, and Reset does nothing.
 */
using System;
using Tutorial.Base;
using UI.Windows.Match3.Deck;
using UnityEngine;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerDeckEditionStarted : IGameEventTriger
    {
        public Action OnTrigger { get; set; }

        private DeckEditionWindow _window;

        /// <summary>
        /// Cached lookup. It returns null when the scene has no DeckEditionWindow or more than one,
        /// and searches again on the next access.
        /// </summary>
        private DeckEditionWindow window
        {
            get
            {
                if (_window != null)
                {
                    return _window;
                }
                DeckEditionWindow[] array = UnityEngine.Object.FindObjectsOfType<DeckEditionWindow>();
                if (array == null || array.Length != 1)
                {
                    return null;
                }
                _window = array[0];
                return _window;
            }
        }

        public void StartListenGameEvents()
        {
            // Exactly one DeckEditionWindow must exist when listening starts, because the lookup
            // result is used here without a null check.
            window.OnEditionStarted += EditionStarted;
        }

        public void StopListenGameEvents()
        {
            window.OnEditionStarted -= EditionStarted;
        }

        public void Reset()
        {
        }

        private void EditionStarted()
        {
            OnTrigger.Fire();
        }
    }
}
