/*
 * Fires once the lobby screen's currentScreenState equals the given state, either when listening
 * starts or on a later state change.
 */
using JetBrains.Annotations;
using UI.Lobby;

namespace Tutorial.EventTriggers.Lobby
{
    public class WhenLobbyScreenInState : TriggerWithLobbyScreen
    {
        private readonly LobbyScreen.CurrentScreenState _interestedScreenState;

        public WhenLobbyScreenInState(LobbyScreen.CurrentScreenState interestedScreenState)
        {
            _interestedScreenState = interestedScreenState;
        }

        protected override bool IsConditionsAreMet(LobbyScreen screen)
        {
            return screen.currentScreenState == _interestedScreenState;
        }
    }
}
