/*
 * Builds a snapshot of the PVE screen from a server object or from direct values: the opponent
 * list, the current opponent, whether and for how much the opponent can be changed, and the prize
 * chest. The server sends how many seconds remain until the change price resets, and this is
 * turned into an absolute UTC instant. The countdown property then measures against the clock on
 * each read, so the value keeps falling without any updates.
 */
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl.PVE
{
    public class PVEState : IPVEState
    {
        /// <summary>
        /// Absolute UTC instant of the price reset; secondsRemainingToOpponentChangeCostReset
        /// counts down to it.
        /// </summary>
        private readonly DateTime _whenChangePriceResseted;

        /// <summary>
        /// Compares the current opponent with the list entries using Contains, not by id, and does
        /// not switch away from a defeated current opponent.
        /// </summary>
        public PVEState([NotNull] IPVEOpponent[] opponents, [NotNull] IPVEOpponent currentOpponent,
            bool canChangeOpponent, long opponentChangeCost, int prizeChestId)
        {
            if (opponents == null) throw new ArgumentNullException("opponents");
            if (currentOpponent == null) throw new ArgumentNullException("currentOpponent");
            if (opponents.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", "opponents");
            if (!opponents.Contains(currentOpponent)) throw new ArgumentException("Current opponent not present in opponents set", "currentOpponent");
            
            this.opponents = opponents;
            this.canChangeOpponent = canChangeOpponent;
            this.opponentChangeCost = opponentChangeCost;
            this.currentOpponent = currentOpponent;
            this.prizeChestId = prizeChestId;
        }

        public PVEState(IObject obj)
        {
            opponents = obj.GetArray("opponents").ParseAsArray(x => new PVEOpponent(x));
            if (opponents.Length == 0) throw new ArgumentException("Value 'opponents' cannot be an empty collection.", "obj");

            // The server sends this flag as a number, and any nonzero value means true.
            canChangeOpponent = obj.GetInt("canChangeOpponent") != 0;

            long currentOpponentId = obj.GetInt64("currentOpponent");
            if (opponents.All(x => x.id != currentOpponentId))
                    throw new ArgumentException("Current opponent not present in opponents set", "obj");
            
            // The All check above guarantees a match, so First cannot throw here.
            currentOpponent = opponents.First(x => x.id == currentOpponentId);
            if (currentOpponent.isDefeated)
            {
                // Automatically switch to non-defeated opponent
                IPVEOpponent nonDefeatedOpponent = opponents.FirstOrDefault(x => x.isDefeated == false);
                // If every opponent is defeated, the one the server named stays current.
                if (nonDefeatedOpponent != null)
                    currentOpponent = nonDefeatedOpponent;
            }

            opponentChangeCost = obj.GetInt64("opponentChangeCost");

            int secondsBeforeChangeReset = obj.GetInt("opponentResetPriceRemain");
            
            // При округлении это время всегда с запасом меньше чем должно быть.
            if (secondsBeforeChangeReset > 0)
                secondsBeforeChangeReset++;
            
            // For example, 59 from the server becomes 60, so the reset lands 60 s after parsing; a
            // value of 0 or below stays as is and the countdown reads 0 at once.
            _whenChangePriceResseted = DateTime.UtcNow.AddSeconds(secondsBeforeChangeReset);

            prizeChestId = obj.GetInt("prizeChestId");
        }

        [NotNull]
        public IPVEOpponent currentOpponent { get; set; }

        public bool canChangeOpponent { get; private set; }

        public long opponentChangeCost { get; private set; }

        public float secondsRemainingToOpponentChangeCostReset
        {
            get
            {
                var seconds = (_whenChangePriceResseted - DateTime.UtcNow).TotalSeconds;
                // Clamped so a reset time that has already passed reads 0, never a negative
                // number.
                return (float) Math.Max(0, seconds);
            }
        }

        public int prizeChestId { get; private set; }

        public IPVEOpponent[] opponents { get; private set; }
    }
}
