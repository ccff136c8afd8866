/*
 * Base for invitable-friend commands: a subclass adds friends and completes, and the list goes to
 * the callback. The list is created on the first add, so a run that finds nobody delivers null,
 * which SNBaseFriends takes as a signal to empty its list. The paged subclass adds page stepping.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
	public abstract class SNFriendsToInviteCommand : SNBaseCommand
	{		
		Action<IList<SNInviteFriend>>	mOnComplete;
		List<SNInviteFriend>			mInvitableFriends;
		
		public SNFriendsToInviteCommand(Action<IList<SNInviteFriend>> onComplete)
		{
			mOnComplete			= onComplete;
		}
		
		protected override void OnClear()
		{
			mOnComplete = null;
			mInvitableFriends = null;
		}
		
		protected override void OnComplete()
		{
			mOnComplete(mInvitableFriends);
		}

		protected void AddInvitableFriend( SNInviteFriend friend )
		{
			if( mInvitableFriends == null )
			{
				mInvitableFriends = new List<SNInviteFriend>();
			}

			mInvitableFriends.Add( friend );
		}
	}

	public abstract class SNFriendsToInvitePagedCommand : SNFriendsToInviteCommand
	{
		public SNFriendsToInvitePagedCommand(Action<IList<SNInviteFriend>> onComplete) : base(onComplete) {;}
		
		public abstract void GetNextPage();
		public abstract bool HasNextPage();
	}
}
