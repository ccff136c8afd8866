/*
 * Back-button handling for battle. Presses that the normal rules do not handle send a give-up
 * through the battle scene driver, and the app is not allowed to quit.
 */
using UI.Battle;
using UI.Components;
using UnityEngine;


namespace UI.BackButton
{
    public class BackButtonInBattleModeService : BackButtonService
    {
        [SerializeField] protected BattleSceneDriver _battleSceneDriver;

        protected override bool HandlePress()
        {
            if (base.HandlePress())
            {
                return true;
            }

            // Every press counts as handled. Unhandled ones end in a give-up request, or do
            // nothing if no driver is assigned.
            OpenSurrenderWindow();

            return true;
        }

        protected override bool allowAppQuit
        {
            get { return false; }
        }

        private void OpenSurrenderWindow()
        {
            if (!_battleSceneDriver)
                return;
            _battleSceneDriver.SendGiveUp();
        }
    }
}
