/*
 * The current journey step, completed with an optional event id.
 */
namespace Model.Journey
{
    public interface IJourneyController
    {
        IJourneyStep currentStep { get; }

        void CompleteCurrentStep(int? eventId = null);
    }
}
