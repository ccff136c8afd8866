/*
 * A marker interface with no members.
 */
namespace Model
{
    public interface IStartOk
    {
    }
}
