/*
 * The timers of the users in a battle.
 */
namespace Model
{
    public interface ITimerInfo
    {
        IUserTimerInfo[] timers { get; }
    }
}
