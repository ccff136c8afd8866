/*
 * Shared behaviour for lobby chest slots. After the game finishes initializing, each slot
 * subscribes to the event manager. On every events change it asks the subclass for its chest
 * through GetDataObject and refreshes the chest art, open marker, wait text and layout. Every
 * frame it redraws the remaining-time label, but only when the whole-second value changes. Taps
 * fire OnChestOpen for ready chests and forward the click to the chest, and a static flag blocks
 * further taps until the next events change.
 */
namespace UI.Chest
{
    using Main;
    using JetBrains.Annotations;
    using Model;
    using Model.Chest;
    using Model.Events;
    using Model.Impl.EventSystemEvents;
    using System;
    using System.Collections;
    using System.Linq;
    using UI.Common;
    using UI.Windows.Match3.Wnd.WinLooseBattle;
    using UnityEngine;

    public abstract class LobbyChestSlotBase : MonoBehaviour
    {
        protected IGameModel model;

        [Header("Visual Settings")]
        public LobbyChestVisualSetUp chestVisual;
        public GameObject WaitGameObject;
        public UILabel WaitLabel;
        public GameObject RemainingGameObject;
        public UILabel RemainingLabel;
        public GameObject OpenGameObject;
        public GameObject ReadyToOpenState;
        public UILabel ArenaLabel;

        public event Action<ChestVisualTypes> OnChestOpen;
        
        /// <summary>
        /// Built anew on each read, so the short day, hour, minute and second names follow the
        /// current locale.
        /// </summary>
        private static StringUtils.LocTimeNames LocTimes { get { return new StringUtils.LocTimeNames(Locale.GetText("ET_DAYS_SHORT"), Locale.GetText("ET_HOURS_SHORT"), Locale.GetText("ET_MINUTES_SHORT"), Locale.GetText("ET_SECONDS_SHORT")); } }

        protected IChestInSlot chestInSlot;
        /// <summary>
        /// Static, so one tap on any slot blocks taps on every slot until OnEventsChanged clears
        /// it.
        /// </summary>
        private static bool _preventDoubleTap;

        [UsedImplicitly]
        public virtual void OnButtonClick()
        {
            if (chestInSlot == null) return;

            if (_preventDoubleTap) return;
            _preventDoubleTap = true;

            if (chestInSlot.state == ChestInSlotState.Ready)
            {
                OnChestOpen.Fire(chestInSlot.chestPrototype.chestVisual);
            }

            chestInSlot.OnClick();
        }

        [UsedImplicitly]
        protected virtual IEnumerator Start()
        {
            // Unused slots deactivate before subscribing; model stays null, which makes OnDestroy
            // skip unsubscribing.
            if (!IsSet())
            {
                gameObject.SetActive(false);
                yield break;
            }

            yield return Game.WaitForInitialization();

            model = Game.GetModel();
            model.eventManager.OnEventsChanged += OnEventsChanged;
            OnEventsChanged();
        }

        [UsedImplicitly]
        void OnDestroy()
        {
            if (model == null) return;
            model.eventManager.OnEventsChanged -= OnEventsChanged;
        }

        private void OnEventsChanged()
        {
            // Clearing the guard here allows taps again once the model reports any change.
            _preventDoubleTap = false;

            chestInSlot = GetDataObject();

            if (chestInSlot == null)
            {
                chestVisual.SetChestVisual(ChestVisualTypes.None);
                return;
            }

            chestVisual.SetChestVisual(chestInSlot.chestPrototype.chestVisual);
            OpenGameObject.SetActive(chestInSlot.state == ChestInSlotState.Ready);
            UpdateWaitView();
            UpdateChestPosAndScale();
        }

        private void UpdateWaitView()
        {
            bool isChestIddle = chestInSlot.state == ChestInSlotState.Idle;

            // Both start from the idle flag. For an idle chest, ReadyToOpenState is overridden
            // below, so it shows only when no unfinished ChestBattle event is active.
            ReadyToOpenState.SetActive(isChestIddle);
            WaitGameObject.SetActive(isChestIddle);

            if (isChestIddle)
            {
                WaitLabel.text = StringUtils.TimeToFormatString(chestInSlot.chestPrototype.unlockSeconds, LocTimes, true, 2, false);
                ArenaLabel.gameObject.SetActive(chestInSlot.chestPrototype.type != ChestType.PveFirst);
                ArenaLabel.text = ViewConstants.GetArenaName(chestInSlot.chestPrototype.arenaId);

                var isOtherEventActive = model.eventManager.GetEvents<ChestBattle>().Any<ChestBattle>(x => !x.IsCompleted() && x.IsActive());

                ReadyToOpenState.SetActive(!isOtherEventActive);
            }
        }

        protected abstract IChestInSlot GetDataObject();

        protected abstract bool IsSet();

        protected abstract void UpdateRemainingLabel(string remainingTime);

        protected virtual void UpdateChestPosAndScale() { }

        [UsedImplicitly]
        void Update()
        {
            UpdateRemainingView();
        }

        private int _lastTimeRemaining = -1;

        private void UpdateRemainingView()
        {
            if (chestInSlot == null) return;
            if (RemainingGameObject != null)
                RemainingGameObject.SetActive(chestInSlot.IsActive());

            // The cast truncates, e.g. 59.7 seconds becomes 59, so the label is reformatted at
            // most once per whole second; _lastTimeRemaining starts at -1 to force the first
            // format.
            var r = (int)chestInSlot.remaining.TotalSeconds;
            if (r == _lastTimeRemaining) return;
            if (RemainingLabel != null)
                UpdateRemainingLabel(StringUtils.TimeToFormatString(r, LocTimes, true, 2, true));
            
            _lastTimeRemaining = r;
        }
    }
}
