/*
 * Groups for unit messages; Undefined is zero and so the default value.
 */
namespace Model
{
    public enum MessageGroup
    {
        Undefined,
        UnitHint
    }
}
