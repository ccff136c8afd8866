/*
 * A controller whose opponent-change calls do nothing; it is used for the opponent button on the
 * PVE result window.
 */
using UI.Lobby.PVE;

namespace UI.Windows.Match3.Wnd.WinLoosePVEBattle
{
    internal class PVENullControler : PVEAbstractController
    {
        public override void ChangeOpponent(Model.IPVEOpponent opponent)
        {
        }

        public override void SetCurrentOpponent(Model.IPVEOpponent opponent)
        {
        }
    }
}
