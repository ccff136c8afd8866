/*
 * The states of a chest in a slot; Undefined is the default zero value.
 */
namespace Model.Chest
{
    public enum ChestInSlotState
    {
        Undefined,
        Idle,
        Active,
        Ready
    }
}
