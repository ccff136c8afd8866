/*
 * An event for a chest in a slot: tutorial flag, state, slot index, chest prototype and a click
 * handler.
 */
using Model.Events;

namespace Model.Chest
{
    public interface IChestInSlot : IEvent
    {
        bool isTutorial { get; }

        ChestInSlotState state { get; }

        int slotIndex { get; }

        IChestPrototype chestPrototype { get; }

        void OnClick();
    }
}
