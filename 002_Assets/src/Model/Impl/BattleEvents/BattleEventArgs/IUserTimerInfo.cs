/*
 * One user's timer: its state, total and remaining time as floats, and a speed-up flag.
 */
namespace Model
{
    public interface IUserTimerInfo
    {
        TimerState state { get; }

        float totalDuration { get; }

        float remaining { get; }

        long userId { get; }

        bool isSpeedUp { get; }
    }
}
