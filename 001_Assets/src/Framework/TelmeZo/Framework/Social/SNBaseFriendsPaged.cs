/*
 * Friend holder for paged loading: it reuses one paged invite command, fires the load callback
 * after every page rather than once at the end, and reports everything loaded when the command has
 * no next page.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
	public class SNBaseFriendsPaged : SNBaseFriends
	{
		private SNFriendsToInvitePagedCommand _getFriendsToInviteCommand;
		private Action  _onComplete;

		public SNBaseFriendsPaged () : base() { }

		public bool allFriendsLoaded {
			get { return _getFriendsToInviteCommand == null ? true : ! _getFriendsToInviteCommand.HasNextPage(); }
		}

		public override SNBaseCommand[] InstantiateRunCommands(ISNBaseFactory factory, Action onComplete, int limit = 0)
		{

			_onComplete = onComplete;

			// Reused if it already exists, so repeated calls queue the same paged command object.
			if( _getFriendsToInviteCommand == null )
			{
				_getFriendsToInviteCommand = factory.GetFriendsToInvitePaged(OnInviteFriendsLoaded);
			}

			// There is no trailing callback command here; completion is signalled from
			// OnInviteFriendsLoaded on each page.
			return new SNBaseCommand[]
			{
				factory.GetInstalledFriends(OnInstalledFriendsLoaded),
				_getFriendsToInviteCommand
			};
		}

		protected override void OnInviteFriendsLoaded (IEnumerable<SNInviteFriend> inviteFriends)
		{
			base.OnInviteFriendsLoaded (inviteFriends);
			_onComplete.Fire();
		}

		public void GetNextPage()
		{
			if(_getFriendsToInviteCommand == null)
				throw new ArgumentNullException("Get friends to invite command is null. Call InstantiateRunCommands first.");

			_getFriendsToInviteCommand.GetNextPage();
		}

	}
}
