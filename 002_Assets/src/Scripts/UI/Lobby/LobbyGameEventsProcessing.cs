/*
 * Shows lobby windows for pending game events. After game initialization, it subscribes to event
 * changes and checks the event manager once at once. On each check, a pending new-arena event
 * opens the new-arena window, and a pending rate-us event opens the rate-us window. Both can open
 * in the same pass, new arena first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using M3;
using Model;
using Model.Events;
using Model.Impl.EventSystemEvents;
using UI.Windows.Match3.Wnd.NewArena;
using UI.Windows.Match3.Wnd.RateUs;
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyGameEventsProcessing : MonoBehaviour
    {
        private IEventManager _eventManager;
        private IGameModel _model;

        private static void ShowNewArenaWindow(int arenaId, int eventId, IGameModel model)
        {
            var catalog = model.catalog;
            var arena = catalog.GetArenaById(arenaId);
            // May be null for the first arena, which GetNewColors handles.
            var prevArena = catalog.GetArenaById(arenaId - 1);
            var newArenaWndInfo =
                new NewArenaWindowInfo(arena, catalog, GetNewColors(arena, prevArena), catalog.GetUnitsByArenaId(arena.id), model.communicator, eventId);
            WinManager.instance.ShowWindow(newArenaWndInfo);
        }

        /// <summary>
        /// Returns the field colors of the arena that the previous arena lacks, e.g. previous {A,
        /// B} and arena {A, B, C} give [C]. With no previous arena the result is empty.
        /// </summary>
        private static Colors[] GetNewColors(IArena arena, IArena prevArena)
        {
            List<Colors> newColors = new List<Colors>();
            if (prevArena == null)
            {
                return newColors.ToArray();
            }
            newColors.AddRange(arena.fieldColors.Where(color => !prevArena.fieldColors.Contains(color)));
            return newColors.ToArray();
        }

        [UsedImplicitly]
        private IEnumerator Start()
        {
            // Waits for game initialization before touching the model or event manager.
            yield return Main.Game.WaitForInitialization();
            _model = Main.Game.GetModel();
            _eventManager = _model.eventManager;
            _eventManager.OnEventsChanged += UpdateEvents;
            UpdateEvents();
        }

        private void UpdateEvents()
        {
            var newArena = _eventManager.GetEvent<NewArena>();
            var rateUsEvent = _eventManager.GetEvent<RateUsEvent>();
            if (newArena != null)
            {
                ShowNewArenaWindow(newArena.newArenaId, newArena.id, _model);
            }
            if (rateUsEvent != null)
            {
                WinManager.instance.ShowWindow(new RateUsWindowInfo(_model.communicator, rateUsEvent.id, rateUsEvent.type, rateUsEvent.stage));
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (_eventManager != null)
            {
                _eventManager.OnEventsChanged -= UpdateEvents;
            }
        }
    }
}
