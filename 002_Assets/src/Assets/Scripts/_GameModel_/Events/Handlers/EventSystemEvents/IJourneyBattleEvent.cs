/*
 * A journey battle's result together with a unit card.
 */
using Model.Journey;
using UI.Battle;

namespace Model.Events
{
    public interface IJourneyBattleEvent
    {
        JourneyBattleResult result { get; }
        UnitCardData card { get; }
    }
}
