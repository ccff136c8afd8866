/*
 * On each profile update, shows the name of the profile's current arena, looked up through profile
 * and catalog rather than the argument.
 */
using JetBrains.Annotations;
using Model;
using Model.Profile;
using UI.Common;
using UnityEngine;

namespace UI.Lobby
{
	public class ArenaNameLabel : LobbyUserProfileListener
	{
		[SerializeField] protected UILabel _label;

		[UsedImplicitly]
		protected override void OnUserProfileUpdate(IUserProfile obj)
		{
		    var arena = catalog.GetArenaById(profile.arenaId);
			_label.text = ViewConstants.GetArenaName(arena.id);
		}
	}
}
