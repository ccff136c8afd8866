/*
 * Immutable data passed down the PVE tab tree: the PVE state, the controller that buttons call,
 * and the arena number to show, which is 0 when PVP is off.
 */
using Model;

namespace UI.Lobby.PVE
{
    public class PVETabElementData
    {
        public PVETabElementData(IPVEState state, PVEAbstractController controller, int arenaNum)
        {
            this.state = state;
            this.controller = controller;
            this.arenaNum = arenaNum;
        }

        public IPVEState state { get; private set; }
        public PVEAbstractController controller { get; private set; }
        public int arenaNum { get; private set; }
    }
}
