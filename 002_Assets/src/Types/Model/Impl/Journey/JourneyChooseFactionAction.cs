/*
 * Payload-free action whose only content is its ChooseFaction type.
 */
namespace Model.Impl.Journey
{
    public class JourneyChooseFactionAction : BaseJourneyAction
    {
        public JourneyChooseFactionAction() : base(JourneyActionType.ChooseFaction)
        { }
    }
}
