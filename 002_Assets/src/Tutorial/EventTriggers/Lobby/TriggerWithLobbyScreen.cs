/*
 * Base trigger for lobby screen conditions. If one LobbyScreen already exists when listening
 * starts, it checks right away and again on every screen state change. Otherwise it waits for the
 * static OnLobbyScreenStarted event and then does the same. It fires at most once until Reset,
 * which also drops the cached screen and its subscription so the next start searches again.
 */
using System;
using JetBrains.Annotations;
using UI.Lobby;
using UnityEngine;

namespace Tutorial.EventTriggers.Lobby
{
    public abstract class TriggerWithLobbyScreen : TriggerWithModel
    {
        protected LobbyScreen _screen;
        private bool _triggerFired;

        /// <summary>
        /// Cached lookup that uses Unity's object truth test, so a destroyed screen counts as
        /// absent. Zero screens or several screens give null.
        /// </summary>
        private LobbyScreen lobbyScreen
        {
            get
            {
                if (_screen)
                {
                    return _screen;
                }
                LobbyScreen[] array = UnityEngine.Object.FindObjectsOfType<LobbyScreen>();
                if (array == null || array.Length != 1)
                {
                    return null;
                }
                _screen = array[0];
                return _screen;
            }
        }

        public override void StartListenGameEvents()
        {
            LobbyScreen screen = lobbyScreen;
            if (screen != null)
            {
                CheckConditions();
                screen.OnScreenStateChanged += CheckConditions;
                return;
            }

            // With no screen yet, this waits for the static event. Its handler removes itself
            // after the first call.
            LobbyScreen.OnLobbyScreenStarted += OnLobbyScreenStarted;
        }

        public override void Reset()
        {
            base.Reset();
            _triggerFired = false;
            if (_screen)
            {
                _screen.OnScreenStateChanged -= CheckConditions;
            }
            _screen = null;
        }

        public override void StopListenGameEvents()
        {
            // Undoes both paths, since StartListenGameEvents may have taken either one.
            LobbyScreen.OnLobbyScreenStarted -= OnLobbyScreenStarted;
            if (_screen)
            {
                _screen.OnScreenStateChanged -= CheckConditions;
            }
        }

        private void OnLobbyScreenStarted()
        {
            // Removed first so that this handler runs only once per start.
            LobbyScreen.OnLobbyScreenStarted -= OnLobbyScreenStarted;
            LobbyScreen screen = lobbyScreen;
            if (screen == null)
            {
                // The event means a screen has started, so failing to find exactly one screen here
                // is treated as an error.
                throw new System.InvalidOperationException("LobbyScreen is null");
            }
            CheckConditions();
            screen.OnScreenStateChanged += CheckConditions;
        }

        private void CheckConditions()
        {
            LobbyScreen screen = lobbyScreen;
            if (screen == null)
            {
                throw new System.InvalidOperationException("LobbyScreen is null");
            }
            // After firing, later state changes are ignored until Reset.
            if (_triggerFired)
            {
                return;
            }
            if (!IsConditionsAreMet(screen))
            {
                return;
            }
            _triggerFired = true;
            OnTrigger.Fire();
        }

        protected abstract bool IsConditionsAreMet([NotNull] LobbyScreen screen);
    }
}
