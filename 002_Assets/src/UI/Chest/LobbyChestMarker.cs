/*
 * Shows a lobby counter of ready timed chests. After game initialization, it subscribes to event
 * changes and recounts on each one, counting chest slot events in slot 5 or 6 whose state is
 * Ready. OnDestroy unsubscribes only if Start got that far.
 */
#region

using System;
using System.Collections;
using System.Linq;
using Model.Chest;
using M=Model;
using UnityEngine;
using Model.Events;
using JetBrains.Annotations;

#endregion

namespace UI.Chest
{
	public class LobbyChestMarker : MonoBehaviour {
        private const int FIRST_TIMED_CHEST_SLOT = 5;
        private const int SECOND_TIMED_CHEST_SLOT = 6;

        public GameObject markerContainer;
        public UILabel markerValue;

        private M.IGameModel _model;

        private static bool IsChestTimedAndReady(IChestInSlot chest) {
             return (chest.slotIndex == FIRST_TIMED_CHEST_SLOT || chest.slotIndex == SECOND_TIMED_CHEST_SLOT)
                   && chest.state == ChestInSlotState.Ready;
         }

        private IEnumerator Start() {
            yield return Main.Game.WaitForInitialization();
            _model = Main.Game.GetModel();
            _model.eventManager.OnEventsChanged += OnEventsChanged;
            OnEventsChanged();
        }

        private void OnEventsChanged() {
            var markerCount = _model.eventManager.GetEvents<IChestInSlot>(IsChestTimedAndReady).Count();
            if (markerContainer != null) {
                markerContainer.SetActive(markerCount > 0);
            }
            // The number is written only when positive; at zero the container is hidden and the
            // old text is left in place.
            if (markerValue != null && markerCount > 0) {
                markerValue.text = markerCount.ToString();
            }
        }

        [UsedImplicitly]
        private void OnDestroy() {
            if (_model == null) {
                return;
            }
            _model.eventManager.OnEventsChanged -= OnEventsChanged;
        }
	}

}
