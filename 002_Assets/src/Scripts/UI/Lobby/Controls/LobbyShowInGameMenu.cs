/*
 * Opens the in-game menu window, built from the game model, when ShowInGameMenu is invoked;
 * profile updates are ignored.
 */
using JetBrains.Annotations;
using Model.Profile;
using UI.Windows.Match3.Wnd.InGameMenu;

namespace UI.Lobby.Controls
{
	public class LobbyShowInGameMenu : LobbyUserProfileListener
	{
		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
		}

		[UsedImplicitly]
		public void ShowInGameMenu()
		{
			InGameMenuWindowInfo ngMenuWndInfo = new InGameMenuWindowInfo(model);
			InGameMenuWindow.Show(ngMenuWndInfo);
		}
	}
}
