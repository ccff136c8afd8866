/*
 * Results of applying a unit: Yes, Unknown or a reason such as not enough mana.
 */
namespace Model
{
    public enum UnitApplyInfos
    {
        Unknown,
        Yes,
        NotEnoughMana,
        CantPlace,
        SpellHasNoTargets,
        InaccessibleInTutorial
    }
}
