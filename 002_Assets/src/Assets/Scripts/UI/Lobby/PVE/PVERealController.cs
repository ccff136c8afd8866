/*
 * Carries out opponent button actions on the PVE system. Both actions throw when the system has no
 * state.
 */
using NorleTia;
using JetBrains.Annotations;
using Model;
using UI.Lobby.PVE;
using UI.Lobby.PVE.ButtonElement;
using UI.Windows.Match3.Wnd.MessageBox;


namespace UI.Lobby.PVE
{
    public class PVERealController : PVEAbstractController
    {
        readonly IPVESystem _pveSystem;

        public PVERealController(IPVESystem pveSystem)
        {
            _pveSystem = pveSystem;
        }

        public override void ChangeOpponent([NotNull] IPVEOpponent opponent)
        {
            if(_pveSystem.state == null)
                throw new System.InvalidOperationException("State not set");
            // A forbidden change shows a message and leaves the opponent unchanged.
            if (!_pveSystem.state.canChangeOpponent)
            {
                WndMessageBox.ShowLocalized("ET_PVE_CHANGE_FORBIDEN");
                return;
            }

            var cost = _pveSystem.state.opponentChangeCost;
            var currentHard = Main.Game.GetModel().profileController.profile.moneyHard;
            // A cost equal to the hard money is allowed. Example: cost 50 with 40 hard money shows
            // the dialog; with 50 the change goes through.
            bool notEnoughMoney = cost > currentHard;
            if (notEnoughMoney)
            {
                ProcessNotEnoughMoney();
                return;
            }

            _pveSystem.ChangeOpponent(opponent);
        }

        static void ProcessNotEnoughMoney()
        {
            WndMessageBox.ShowLocalized(
                "ET_NO_ENOUGH_GOLD",
                new[]
                {
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.CustomGreen,
                        customButtonTitle = "ET_TO_BANK",
                        onPressButton = LobbyScreen.ScrollToBankStatic
                    },
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.Close
                    }
                });
        }

        public override void SetCurrentOpponent([NotNull] IPVEOpponent opponent)
        {
            if(_pveSystem.state == null)
                throw new System.InvalidOperationException("State not set.");
            // Reference comparison, so reselecting the current opponent makes no call to the
            // system.
            if (_pveSystem.state.currentOpponent == opponent)
                return;
            _pveSystem.SetCurrentOpponent(opponent);
        }
    }
}
