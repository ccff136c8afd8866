/*
 * Keeps the notification emitters in step with game data. Each time the model raises
 * OnInitComplete, the current emitters are unregistered and a new set of six is built, and each
 * registers itself as it is constructed. Restart unsubscribes from the event and unregisters every
 * emitter, so afterwards this instance builds no more emitters.
 */
using System.Collections.Generic;
using Model;
using Notifications.Emitters;
using UnityEngine;

namespace Notifications
{
    public class NotificationEmitterContainer
    {
        private readonly List<BaseNotificationEmitter> _emitters;
        private readonly IGameModel _mc;

        public NotificationEmitterContainer(IGameModel mc)
        {
            _mc = mc;
            _mc.OnInitComplete += OnRequestGameDataComplete;
            _emitters = new List<BaseNotificationEmitter>();
        }

        public void Restart()
        {
            _mc.OnInitComplete -= OnRequestGameDataComplete;
            ClearAllEmitters();
        }

        private void OnRequestGameDataComplete()
        {
            // Clearing first means that a second OnInitComplete replaces the emitters and does not
            // register a duplicate set.
            ClearAllEmitters();
            CreateEmmiters();
        }
        
        private void CreateEmmiters()
        {
            _emitters.Add(new FreeChestNotifEmitter());
            _emitters.Add(new TimeChestNotifEmitter());
            _emitters.Add(new HasActiveBattleOnTrainingArena());
            _emitters.Add(new TimedTrainingEmitter());
            _emitters.Add(new RemindIfCupsIsLow());
            _emitters.Add(new JourneyNotifEmitter());
        }

        private void ClearAllEmitters()
        {
            foreach (var emitter in _emitters)
            {
                emitter.Unregister();
            }
            // The list is emptied after the loop because the loop is still enumerating it.
            _emitters.Clear();
        }
    }
}
