/*
 * Board placement kinds for a unit; None is zero and so the default.
 */
namespace Model
{
    public enum UnitBoardPlace
    {
        None,
        Any,
        Deny,
        Line1,
        Line2
    }
}
