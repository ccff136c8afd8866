/*
 * How a journey step completes: battle or player interaction; None is default.
 */
namespace Model.Journey
{
    public enum JourneyActionCompletionType
    {
        None,
        Battle,
        PlayerInteraction
    }
}
