/*
 * Chest check that accepts a tutorial chest only when it sits in the given slot and is in the
 * given state. Each check is logged with the expected and actual slot and state.
 */
using Model.Chest;
using Tutorial.Base;

namespace Tutorial.EventTriggers
{
    public class WhenChestInState : WhenChestIsGot
    {
        private readonly int _slotIndex;
        private readonly ChestInSlotState _interestedChestState;

        public WhenChestInState(int slotIndex, ChestInSlotState interestedChestState)
        {
            _slotIndex = slotIndex;
            _interestedChestState = interestedChestState;
        }

        protected override bool CheckChest(IChestInSlot chest)
        {
            TutorialLog.Write("[WhenChestInState] Extected: slot:{0}, state:{1}. Chest: slot:{2}, state:{3} ", _slotIndex, _interestedChestState, chest.slotIndex, chest.state);
            // Both must match. With _slotIndex 0, a chest in slot 0 in the wanted state passes,
            // while the same state in slot 1 does not.
            var result = chest.slotIndex == _slotIndex && chest.state == _interestedChestState;
            return result;
        }
    }
}
