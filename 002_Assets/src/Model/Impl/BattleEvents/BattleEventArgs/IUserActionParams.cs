/*
 * A marker interface for user action parameters, with no members.
 */
namespace Model
{
    public interface IUserActionParams
    {
    }
}
