/*
 * Kinds of unit ability; None is zero and so the enum's default value.
 */
namespace Model
{
    public enum AbilityType
    {
        None,
        AttackMelee,
        AttackDistance,
        AttackMass,
        AttackPunch,
        Heal,
        HealMass
    }
}
