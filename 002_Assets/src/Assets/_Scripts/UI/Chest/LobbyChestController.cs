/*
 * Drives the lobby's chest slots. It opens the chest window when a slot reports an opening, feeds
 * chest contents from the event manager into that window, and plays a queued chest-drop animation.
 * The queued slot is a static shared by every controller, so QueueAnimateChest works whether it is
 * called before or after a controller starts. Start waits for game initialization, subscribes to
 * events and slots, then handles any queued slot and any pending content.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Events;
using Model.Impl;
using Model.Impl.EventSystemEvents;
using UI.Windows.Match3.Wnd.OpenChest;
using UnityEngine;
using UnityEngine.SceneManagement;

using Chest = Model.Chest;
using M = Model;

#endregion

namespace UI.Chest {
    public class LobbyChestController : MonoBehaviour {
        [SerializeField]
        protected FinishBattleLobbyController finishController;
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        protected List<LobbyChestSlotBase> chests;

        private M.Events.IEventManager _eventManager;
        /// <summary>
        /// Slot queued for the drop animation; 0 or less means none. Each queued value is consumed
        /// by the first controller that runs TryAnimateChest.
        /// </summary>
        private static int _delayedChestSlot;
        /// <summary>
        /// Window of the chest opened last, kept until its contents arrive.
        /// </summary>
        private OpenChestWindowInfo _chestWindowInfo;

        public static void QueueAnimateChest(int slotIndex) {
            _delayedChestSlot = slotIndex;
            UnityEngine.Object.FindObjectsOfType<LobbyChestController>()
                .ForEach(x => x.TryAnimateChest());
        }

        [UsedImplicitly]
        private IEnumerator Start() {
            yield return Main.Game.WaitForInitialization();
            _eventManager = Main.Game.GetModel().eventManager;
            _eventManager.OnEventsChanged += EventsChangeHandler;
            foreach (var chest in chests) {
                chest.OnChestOpen += ChestOpened;
            }
            TryAnimateChest();
            EventsChangeHandler();
        }

        [UsedImplicitly]
        private void OnDestroy() {
            // Null means Start never got past initialization, so nothing was subscribed.
            if (_eventManager == null) {
                return;
            }
            _eventManager.OnEventsChanged -= EventsChangeHandler;
            foreach (var chest in chests) {
                chest.OnChestOpen -= ChestOpened;
            }
        }

        private void ChestOpened(Windows.Match3.Wnd.WinLooseBattle.ChestVisualTypes type) {
            _chestWindowInfo = new OpenChestWindowInfo(type);
            Singleton<WinManager>.instance.ShowWindow(_chestWindowInfo);
        }

        private void EventsChangeHandler() {
            var ee = _eventManager.GetEvent<ChestContentEvent>();
            if (ee != null) {
                // If contents arrive with no window open, a window is first opened for the chest's
                // visual type. The reference is then cleared so the next contents open a fresh
                // window.
                if (_chestWindowInfo == null) {
                    ChestOpened(ee.chestInfo.ChestVisual);
                }
                _chestWindowInfo.OnChestContentRecieved(ee.chestInfo, ee.OnGetPressed);
                _chestWindowInfo = null;
            }
        }

        private void TryAnimateChest() {
            if (_delayedChestSlot > 0) {
                StartCoroutine(WaitAndAnimateChest(_delayedChestSlot));
                // Cleared at once so other controllers poked by QueueAnimateChest do not animate
                // the same slot.
                _delayedChestSlot = 0;
            }
        }

        private IEnumerator WaitAndAnimateChest(int slotIndex) {
            while (!SceneManager.GetActiveScene().isLoaded) {
                yield return new WaitForEndOfFrame();
            }

            if (slotIndex > 0) {
                animator.SetInteger("chestNumber", slotIndex);
                // The slot number is set on the animator first, but the drop trigger waits until
                // the screen crossfade ends and no window is open.
                while (CrossfadeEffect.isActive || Singleton<WinManager>.instance.GetActiveWindow() != null) {
                    yield return new WaitForEndOfFrame();
                }
                animator.SetTrigger("chestDrop");
            }
        }
    }
}
