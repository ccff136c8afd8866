/*
 * Shows the battle result in the lobby whenever the model's event manager holds a finish-battle
 * event. Start waits for the model, subscribes to event changes and checks once immediately, since
 * the event may already exist by then. OnDestroy unsubscribes.
 */
#region

using System.Collections;
using Components;
using JetBrains.Annotations;
using Model.Events;
using UnityEngine;

using M = Model;

#endregion

namespace UI.Chest {
    public class FinishBattleLobbyController : MonoBehaviour {
        public GameModelProvider Model;
        private M.Events.IEventManager _eventManager;

        [UsedImplicitly]
        private IEnumerator Start() {
            yield return Model.WaitForInitialization();
            _eventManager = Model.GetModel().eventManager;
            _eventManager.OnEventsChanged += UpdateEvents;

            // Сосбытия могли быть до окончательной инициализации.
            UpdateEvents();
        }

        private void UpdateEvents() {
            var fbEvent
                = _eventManager.GetEvent<M.Impl.EventSystemEvents.IFinishBattleEvent>();
            // ShowBattleResult is called with null on every event change while the event exists.
            if (fbEvent != null)
                fbEvent.ShowBattleResult(null);
        }

        [UsedImplicitly]
        private void OnDestroy() {
            if (_eventManager != null)
                _eventManager.OnEventsChanged -= UpdateEvents;

            _eventManager = null;
        }
    }
}
