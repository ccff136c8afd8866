/*
 * Kinds of attack; None is zero and so the enum's default value.
 */
namespace Model
{
    public enum AttackType
    {
        None,
        Melee,
        Distance,
        Mass,
        Punch
    }
}
