using System.Collections.Generic;
using Model.Profile;
using UnityEngine;

namespace UI.Lobby
{
	/// <summary>
	/// Turns PvP UI on or off from the profile's isPVPAllowed flag on each profile update. It
	/// toggles the PvP tab, updates the tab header, and runs one coroutine per lock.
	/// </summary>
	public class LobbyPVPStatusListener : LobbyUserProfileListener
	{
		[SerializeField] protected Transform _pvpTab;
		[SerializeField] protected LobbyPVPTabHeader _pvpTabHeader;
		[SerializeField] protected List<PvpButtonLock> _pvpLocks;

		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
			UpdatePvpStatus(obj.isPVPAllowed);
		}

		private void UpdatePvpStatus(bool isPVPAllowed)
		{
			_pvpTab.gameObject.SetActive(isPVPAllowed);
			_pvpTabHeader.Setup(isPVPAllowed);

			foreach (var lck in _pvpLocks)
			{
				// SetState returns an enumerator, so each lock runs its change as a coroutine on
				// this component.
				StartCoroutine(lck.SetState(isPVPAllowed));
			}
		}
	}
}
