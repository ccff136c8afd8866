/*
 * Fires once the lobby screen is in a defined state that differs from the given one.
 */
using UI.Lobby;

namespace Tutorial.EventTriggers.Lobby
{
    public class WhenLobbyScreenNotInState : TriggerWithLobbyScreen
    {
        private readonly LobbyScreen.CurrentScreenState _interestedScreenState;

        public WhenLobbyScreenNotInState(LobbyScreen.CurrentScreenState interestedScreenState)
        {
            _interestedScreenState = interestedScreenState;
        }

        protected override bool IsConditionsAreMet(LobbyScreen screen)
        {
            var currentScreenState = screen.currentScreenState;
            // Undefined never counts, so a screen that has no state yet does not fire. Only a
            // third state, neither Undefined nor the target, fires.
            if (currentScreenState == LobbyScreen.CurrentScreenState.Undefined)
            {
                return false;
            }
            return currentScreenState != _interestedScreenState;
        }
    }
}
