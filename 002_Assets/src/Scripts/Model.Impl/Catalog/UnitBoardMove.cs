/*
 * Board movement kinds for a unit: Fly, or None, the default.
 */
namespace Model
{
    public enum UnitBoardMove
    {
        None,
        Fly
    }
}
