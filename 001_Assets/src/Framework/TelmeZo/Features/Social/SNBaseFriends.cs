/*
 * Holds the installed-friend IDs and invitable friends gathered by one friend-loading run:
 * InstantiateRunCommands builds the commands, and their callbacks fill the two lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace NorleTia.Social
{
	public class SNBaseFriends
	{
		protected List<string>			mInstalledFriendsIDs;
		protected List<SNInviteFriend>	mFriendsToInvite;

		public SNBaseFriends ()
		{
			mInstalledFriendsIDs	= new List<string>();
			mFriendsToInvite		= new List<SNInviteFriend>();
		}

		public IEnumerable<SNInviteFriend>	allInviteFriends {
			get{
				return mFriendsToInvite;
			}
		}

		public IEnumerable<string>	allInstalledFriends {
			get{
				return mInstalledFriendsIDs;
			}
		}

		public void Reset()
		{
			mInstalledFriendsIDs.Clear();
			mFriendsToInvite.Clear();
		}

		public virtual SNBaseCommand[] InstantiateRunCommands( ISNBaseFactory factory, Action onComplete, int limit = 0)
		{
			// The empty callback command comes last, so when the network queue runs these in
			// order, onComplete fires after both lists are filled.
			return new SNBaseCommand[]{
				factory.GetInstalledFriends(OnInstalledFriendsLoaded),
				factory.GetFriendsToInvite(OnInviteFriendsLoaded, limit),
				factory.GetEmpty(onComplete)
			};
		}

		/// <summary>
		/// IDs are appended without a duplicate check; a null result, which arrives when the
		/// command found none, empties the list.
		/// </summary>
		protected void OnInstalledFriendsLoaded( IEnumerable<string> installedFriends)
		{
			if( installedFriends != null )
			{
				mInstalledFriendsIDs.AddRange(installedFriends);
			}
			else
			{
				mInstalledFriendsIDs.Clear();
			}
		}

		protected virtual void OnInviteFriendsLoaded( IEnumerable<SNInviteFriend> inviteFriends)
		{
			if( inviteFriends != null )
			{
				// Skips any friend whose inviteToken is already listed, including ones added
				// earlier in the same batch: with a and b stored and b, c, c arriving, only the
				// first c is added.
				inviteFriends.ForEach( (x) =>
					{
						bool addIfFriend = true;
						for( int i = 0; i < mFriendsToInvite.Count; ++i )
						{
							if( x.inviteToken == mFriendsToInvite[i].inviteToken)
							{
								addIfFriend = false;
								break;
							}							
						}
						if( addIfFriend )
						{
							mFriendsToInvite.Add(x);
						}
					});
			}
			else
			{
				mFriendsToInvite.Clear();
			}
		}
	}
}
