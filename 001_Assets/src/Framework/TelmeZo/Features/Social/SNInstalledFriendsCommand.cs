/*
 * Base for installed-friend commands: a subclass adds IDs with AddFriendID and completes, passing
 * the list to the callback. Since the list is created on the first add, finding no IDs delivers
 * null.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
	public abstract class SNInstalledFriendsCommand : SNBaseCommand
	{
		Action<IList<string>>	mOnComplete;
		List<string>			mInstalledFriends;

		public SNInstalledFriendsCommand(Action<IList<string>> onComplete)
		{
			mOnComplete			= onComplete;
		}

		protected override void OnClear()
		{
			mOnComplete = null;
			mInstalledFriends = null;
		}

		protected override void OnComplete()
		{
			mOnComplete(mInstalledFriends);
		}

		protected void AddFriendID( string id )
		{
			if( mInstalledFriends == null )
			{
				mInstalledFriends = new List<string>();
			}

			mInstalledFriends.Add( id );
		}
	}
}
