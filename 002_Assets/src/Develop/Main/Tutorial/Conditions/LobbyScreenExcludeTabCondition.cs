/*
 * Tutorial condition that can start while the lobby shows any known tab except one excluded tab,
 * which is the PVP tab by default.
 */
using Tutorial.Base;
using UI.Lobby;

namespace Tutorial.Conditions
{
    public class LobbyScreenExcludeTabCondition : LobbyScreenTabConditionBase, ITutorialCondition
    {
        private readonly LobbyScreen.CurrentScreenState _notInterestedState;

        public LobbyScreenExcludeTabCondition(LobbyScreen.CurrentScreenState notInterestedState = LobbyScreen.CurrentScreenState.PVPTab)
        {
            _notInterestedState = notInterestedState;
        }
        
        public bool canStarted
        {
            get
            {
                // Returns false while no single lobby screen is found or its tab is still
                // Undefined, so the tutorial keeps waiting.
                if (lobbyScreen == null)
                    return false;
                
                if (lobbyScreen.currentScreenState == LobbyScreen.CurrentScreenState.Undefined)
                    return false;
                
                return lobbyScreen.currentScreenState != _notInterestedState;
            }
        }
    }
}
