/*
 * The id of the user who gave up.
 */
namespace Model
{
    public interface IUserGiveUp
    {
        long userId { get; }
    }
}
