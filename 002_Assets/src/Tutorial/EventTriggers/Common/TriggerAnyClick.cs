/*
 * Fires OnTrigger on the first UICamera click after listening starts, whatever object was clicked.
 */
using System;
using Tutorial.Base;
using UnityEngine;

namespace Tutorial.EventTriggers.Common
{
    public class TriggerAnyClick : IGameEventTriger
    {
        private bool _eventTriggered;

        public Action OnTrigger { get; set; }

        public void StartListenGameEvents()
        {
            UICamera.onClick += OnClick;
        }

        public void StopListenGameEvents()
        {
            UICamera.onClick -= OnClick;
        }

        public void Reset()
        {
            _eventTriggered = false;
        }

        private void OnClick(GameObject go)
        {
            // Later clicks are ignored until Reset clears the flag. Stopping and starting again
            // does not clear it.
            if (_eventTriggered)
            {
                return;
            }

            _eventTriggered = true;
            OnTrigger.Fire();
        }
    }
}
