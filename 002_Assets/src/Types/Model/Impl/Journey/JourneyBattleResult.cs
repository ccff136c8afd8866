/*
 * A journey battle's outcome, Win or Lose; Undefined is the default.
 */
namespace Model.Journey
{
    public enum JourneyBattleResult
    {
        Undefined,
        Win,
        Lose
    }
}
