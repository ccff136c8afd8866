/*
 * Tab header that scrolls the lobby to the PvP tab when PvP is allowed and shows a hint otherwise.
 * Setup runs both from its own profile listener and from LobbyPVPStatusListener.
 */
using JetBrains.Annotations;
using Model.Profile;
using UI.Components;
using UnityEngine;

namespace UI.Lobby
{
	public class LobbyPVPTabHeader : LobbyUserProfileListener
	{
		[SerializeField] protected BoxCollider _buttonCollider;
		[SerializeField] protected LobbyScreen _lobbyScreen;
		[SerializeField] protected Transform _hintOrigin;
		private bool _pvpAvailable;


		protected override void  OnUserProfileUpdate(IUserProfile obj)
		{
			Setup(obj.isPVPAllowed);
		}

		public void Setup(bool pvpAvailable)
		{
			_pvpAvailable = pvpAvailable;
			// The collider is optional; when assigned, it follows the availability flag.
			if (_buttonCollider)
			{
				_buttonCollider.enabled = pvpAvailable;
			}
		}

		[UsedImplicitly]
		public void OnPVPTabClicked()
		{
			// The stored flag, not the collider, decides whether the click shows the hint or
			// scrolls.
			if (!_pvpAvailable)
			{
				HintView.ShowHint(Locale.GetText("ET_PVP_TAB_CLICK_NOTAVAIL"), _hintOrigin);
				return;
			}
			_lobbyScreen.ScrollToPVPTab();
		}
	}
}
