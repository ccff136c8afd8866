/*
 * Immutable bundle handed to each opponent-button part. It holds the opponent, whether it is the
 * state's current opponent, the whole PVE state, the opponent's index in the opponents array, and
 * the controller that button actions go through.
 */
using Model;

namespace UI.Lobby.PVE
{
    public class PVEOpponentButtonData
    {
        public PVEOpponentButtonData(IPVEOpponent opponent, bool selected, IPVEState state, int index, PVEAbstractController controller)
        {
            this.opponent = opponent;
            this.selected = selected;
            this.state = state;
            this.index = index;
            this.controller = controller;
        }

        public IPVEOpponent opponent { get; private set; }
        public bool selected { get; private set; }
        public IPVEState state { get; private set; }
        public int index { get; private set; }
        public PVEAbstractController controller { get; private set; }
    }
}
