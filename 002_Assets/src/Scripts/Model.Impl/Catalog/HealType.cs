/*
 * Kinds of heal: single or mass; None is zero, the default.
 */
namespace Model
{
    public enum HealType
    {
        None,
        Single,
        Mass
    }
}
