/*
 * Lobby slot covering several slot indices at once, showing one chest to tap and a two-chest
 * preview. It prefers any Ready chest in its slots, otherwise the one with the least remaining
 * time. Its countdown is prefixed with a localized next-chest caption.
 */
namespace UI.Chest
{
    using Common;
    using JetBrains.Annotations;
    using Model;
    using Model.Chest;
    using Model.Events;
    using System.Collections.Generic;
    using System.Linq;
    using UI.Common;
    using UnityEngine;

    public class LobbyChestTimedSlot : LobbyChestSlotBase
    {
        [SerializeField]
        protected DailyBonusChestView _firstChest;
        [SerializeField]
        protected DailyBonusChestView _secondChest;

        public int[] Slots;

        protected override IChestInSlot GetDataObject()
        {
            var list = new List<IChestInSlot>(model.eventManager.GetEvents<IChestInSlot>(x => Slots.Contains(x.slotIndex)).OrderBy(x => x.remaining));

            SetChestsVisibility(list);

            // Ready wins over ordering: with one chest Ready and another at 10 minutes left, the
            // Ready one is returned. With no chests in the slots the result is null, and the base
            // then shows the empty visual.
            var ready = model.eventManager.GetEvent<IChestInSlot>(x => Slots.Contains(x.slotIndex) && x.state == ChestInSlotState.Ready);
            if (ready != null) return ready;

            return model.eventManager.GetEvents<IChestInSlot>(x => Slots.Contains(x.slotIndex)).OrderBy(x => x.remaining).FirstOrDefault();
        }

        protected override bool IsSet()
        {
            return !Slots.IsNullOrEmpty();
        }

        void SetChestsVisibility(List<IChestInSlot> list)
        {
            // All Ready shows both previews, all Active shows none, and any mix (e.g. one Ready,
            // one Idle) shows only the first. An empty list passes the Ready check, so both show.
            if (CheckChestsState(list, ChestInSlotState.Ready)) {
                // both
                _firstChest.SetVisibiliy(true);
                _secondChest.SetVisibiliy(true);
            } 
            else if(CheckChestsState(list, ChestInSlotState.Active))
            {
                // none
                _firstChest.SetVisibiliy(false);
                _secondChest.SetVisibiliy(false);
            } else {
                // first
                _firstChest.SetVisibiliy(true);
                _secondChest.SetVisibiliy(false);
            }
        }

        bool CheckChestsState(List<IChestInSlot> list, ChestInSlotState state)
        {
            foreach (var item in list)
            {
                if (item.state != state) {
                    return false;
                }
            }
            return true;
        }

        protected override void UpdateRemainingLabel(string remainingTime)
        {
            RemainingLabel.text = Locale.GetText("ET_NEXT_CHEST_AFTER") + " " + remainingTime;
        }
    }
}
