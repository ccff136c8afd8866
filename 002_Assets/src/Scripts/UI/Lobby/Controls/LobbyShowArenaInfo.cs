/*
 * Opens the arenas info window, built from the catalog and the current profile, when
 * ShowArenasInfo is invoked; profile updates are ignored.
 */
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model.Profile;
using UI.Windows.Match3.Wnd.ArenasInfo;

namespace UI.Lobby.Controls
{
	public class LobbyShowArenaInfo : LobbyUserProfileListener
	{
		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
		}

		[UsedImplicitly]
		public void ShowArenasInfo()
		{
			var arenasWindowInfo = new ArenasWindowInfo(catalog, profile);
			WinManager.instance.ShowWindow(arenasWindowInfo);
		}
	}
}
