/*
 * Names, by id, the user whose time ran out.
 */
namespace Model
{
    public interface ITimeIsUpInfo
    {
        long userId { get; }
    }
}
