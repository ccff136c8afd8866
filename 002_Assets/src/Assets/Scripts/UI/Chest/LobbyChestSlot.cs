/*
 * Lobby chest slot bound to a single slot index. It looks up the chest event whose slotIndex
 * equals SlotIndex. On a tap it either hands a Ready chest to the base tap logic or shows a hint
 * popup with time-left and price details. Its layout moves the chest and the wait text to
 * collapsed positions only while the chest is idle and no unfinished ChestBattle event is active.
 */
namespace UI.Chest
{
    using Common;
    using JetBrains.Annotations;
    using Main;
    using Model;
    using Model.Chest;
    using Model.Events;
    using System.Linq;
    using UI.Common;
    using UI.Windows.Match3.Wnd;
    using UI.Windows.Match3.Wnd.WinLooseBattle;
    using UnityEngine;
    using Model.Impl.EventSystemEvents;

    public class LobbyChestSlot : LobbyChestSlotBase
    {
        [Header("Chest slot")]
        public int SlotIndex;
        public LobbyChestHint hintPrefab;
        public Transform hintPlaceholder;

        [SerializeField]
        protected Transform _chestContainer;

        [SerializeField]
        protected int normalTextPositionY;
        [SerializeField]
        protected int collapsedTextPositionY;
        [SerializeField]
        protected int normalChestPositionY;
        [SerializeField]
        protected int collapsedChestPositionY;
        
        protected override IChestInSlot GetDataObject()
        {
            return model.eventManager.GetEvent<IChestInSlot>(x => x.slotIndex == SlotIndex);
        }

        /// <summary>
        /// A SlotIndex of 0 marks the slot as unused, so the base Start hides the object and never
        /// subscribes to events.
        /// </summary>
        protected override bool IsSet()
        {
            return SlotIndex != 0;
        }

        public override void OnButtonClick()
        {
            if (chestInSlot == null) return;
            if (chestInSlot.state != ChestInSlotState.Ready)
            {
                var isOtherEventActive = model.eventManager.GetEvents<ChestBattle>().Any<ChestBattle>(EventExtension.IsActive);
                var hintInfo = new LobbyChestHint.LobbyHintInfo
                {
                    parentTransform = hintPlaceholder,
                    instancePrefab = hintPrefab,
                    arenaNumber = chestInSlot.chestPrototype.arenaId,
                    chest = chestInSlot.chestPrototype,
                    onTap = base.OnButtonClick,
                    openPay = isOtherEventActive,
                };
                var hint = LobbyChestHint.ShowFromLobby(hintInfo);
                if (hint != null)
                {
                    // Time left and its hard-currency rate are passed only while seconds remain; a
                    // chest with nothing counting down skips this call.
                    if (chestInSlot.remaining.TotalSeconds > 0)
                    {
                        hint.SetUpTimeLeft(chestInSlot.remaining.TotalSeconds, model.configuration.chest.timeForOneHardMoney);
                    }
                }
            }
            else
            {
                base.OnButtonClick();
            }
        }

        protected override void UpdateChestPosAndScale()
        {
            bool isChestIddle = chestInSlot.state == ChestInSlotState.Idle;
            var isOtherEventActive = model.eventManager.GetEvents<ChestBattle>().Any<ChestBattle>(x => !x.IsCompleted() && x.IsActive());

            TransformUtils.SetPosY(_chestContainer, isChestIddle && !isOtherEventActive ? collapsedChestPositionY : normalChestPositionY);
            TransformUtils.SetPosY(WaitLabel.gameObject.transform, isChestIddle && !isOtherEventActive ? collapsedTextPositionY : normalTextPositionY);
        }

        protected override void UpdateRemainingLabel(string remainingTime){
            RemainingLabel.text = remainingTime;
        }
    }

    
}
