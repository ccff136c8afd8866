/*
 * Facebook invite-friends command that stores a limit but completes at once in Run, without
 * fetching or adding any friends.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social.FacebookNS
{
	public class FBFriendsToInviteCommand : SNFriendsToInviteCommand
	{
		protected int limit;
		
		public FBFriendsToInviteCommand (int limit, Action<IList<SNInviteFriend>> onComplete) : base (onComplete)
		{
			this.limit = limit;
		}
			
		public override void Run ()
		{
			CallComplete ();
		}
	}
}
