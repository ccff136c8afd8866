/*
 * Whether a catalog entry is a unit or a spell; None is the default.
 */
namespace Model
{
    public enum UnitType
    {
        None,
        Unit,
        Spell
    }
}
