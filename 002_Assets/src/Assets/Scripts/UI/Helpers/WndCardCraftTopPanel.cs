/*
 * Lets a top-panel button jump from the card craft window to the lobby bank. Awake looks up the
 * scene's LobbyScreen once, and OpenBank scrolls it to the bank and then closes the linked craft
 * window, doing nothing if either reference is null.
 */
namespace UI.Helpers
{
    using UI.Lobby;
    using UI.Windows.Match3.Wnd.CardCraft;
    using UnityEngine;
    using JetBrains.Annotations;

    public class WndCardCraftTopPanel : MonoBehaviour
    {
        LobbyScreen lobbyScreen;

        public WndCardCraft craftWindow;

        private void Awake()
        {
            lobbyScreen = FindObjectOfType(typeof(LobbyScreen)) as LobbyScreen;
        }

        [UsedImplicitly]
        public void OpenBank()
        {
            if (lobbyScreen != null && craftWindow != null)
            {
                lobbyScreen.ScrollToBank();
                craftWindow.CloseBtn();
            }
        }
    }
}
