/*
 * A unit's read-only combat numbers: health, mana, attack and heal values with their types, base
 * attack and heal, and a maximum-health delta.
 */
namespace Model
{
    public interface IUnitCoreParameters
    {
        int health { get; }
        int attack { get; }
        AttackType attackType { get; }
        int heal { get; }
        HealType healType { get; }
        int mana { get; }
        int attackBase { get; }
        int healBase { get; }
        int healthMaxDelta { get; }
    }
}
