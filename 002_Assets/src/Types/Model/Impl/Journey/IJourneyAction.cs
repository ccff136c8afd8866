/*
 * A journey action exposes only its action type.
 */
namespace Model.Journey
{
    public interface IJourneyAction
    {
        JourneyActionType type { get; }
    }
}
