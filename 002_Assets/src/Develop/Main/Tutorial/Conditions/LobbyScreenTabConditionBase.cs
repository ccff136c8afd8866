/*
 * Shared lobby screen lookup for tab conditions, cached once exactly one screen is found.
 */
using UI.Lobby;

namespace Tutorial.Conditions
{
    public class LobbyScreenTabConditionBase
    {
        private LobbyScreen _screen;

        protected LobbyScreen lobbyScreen
        {
            get
            {
                // Unity's bool check also fails for a destroyed screen, which forces a new search.
                if (_screen)
                    return _screen;
                
                LobbyScreen[] screens = LobbyScreen.FindObjectsOfType<LobbyScreen>();
                
                // None or several screens return null without caching, so the search repeats on
                // the next read.
                if (screens == null || screens.Length != 1)
                {
                    return null;
                }
                
                _screen = screens[0];
                
                return _screen;
            }
        }
    }
}
