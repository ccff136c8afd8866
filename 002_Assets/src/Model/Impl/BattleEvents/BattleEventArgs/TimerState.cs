/*
 * Timer states: Disabled, Units or Match3.
 */
namespace Model
{
    public enum TimerState
    {
        Disabled,
        Units,
        Match3
    }
}
