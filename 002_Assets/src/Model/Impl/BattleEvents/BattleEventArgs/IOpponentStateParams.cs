/*
 * A marker interface for opponent state parameters, with no members.
 */
namespace Model
{
    public interface IOpponentStateParams
    {
    }
}
