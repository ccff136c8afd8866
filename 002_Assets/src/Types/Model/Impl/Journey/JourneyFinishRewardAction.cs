/*
 * Payload-free action that only marks the JourneyFinishReward type.
 */
namespace Model.Impl.Journey
{
    public class JourneyFinishRewardAction: BaseJourneyAction
    {
        public JourneyFinishRewardAction() : base(JourneyActionType.JourneyFinishReward)
        {}
    }
}
