/*
 * Chest types; Undefined is the default zero value.
 */
namespace Model.Chest
{
    public enum ChestType
    {
        Undefined,
        PveFirst
    }
}
