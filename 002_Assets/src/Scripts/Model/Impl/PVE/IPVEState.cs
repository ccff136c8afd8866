/*
 * A PvE snapshot: current opponent and full list, whether and at what cost the opponent can
 * change, seconds until that cost resets, prize chest id.
 */
namespace Model
{
    public interface IPVEState
    {
        IPVEOpponent currentOpponent { get; }

        bool canChangeOpponent { get; }

        long opponentChangeCost { get; }

        float secondsRemainingToOpponentChangeCostReset { get; }

        int prizeChestId { get; }

        IPVEOpponent[] opponents { get; }
    }
}
