/*
 * Maps each request of the network-neutral factory interface onto a Facebook command, or onto a
 * shared generic command where nothing is Facebook-specific. SNBaseNetwork and the friends
 * controller call these methods and queue what they return, so each method only builds a command
 * and never runs it.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBCommandFactory : ISNBaseFactory
	{
		public FBCommandFactory ()
		{
		}
		
		public SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete)
		{
			return new FBInstalledFriendsCommand(onComplete);
		}
		
		public SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit = 0)
		{
			return new FBFriendsToInviteCommand(limit, onComplete);
		}

		public SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete)
		{
			return new FBFriendsToInvitePagedCommand(onComplete);
		}
		
		public SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete)
		{
			return new FBFriendsDataCommand(onComplete);
		}
		
		/// <summary>
		/// A plain callback command that completes as soon as it runs; it marks the end of a run of
		/// queued commands.
		/// </summary>
		public SNBaseCommand GetEmpty(Action onComplete)
		{			
			return new SNCallbackCommand(onComplete);
		}
		
		/// <summary>
		/// The permission list is not passed on; the init command gets only the callback.
		/// </summary>
		public SNBaseCommand GetInit(Action<bool> onComplete, string[] neededPermissions)
		{
			return new FBInitCommand(onComplete);
		}
		
		public SNBaseCommand GetLogin(Action<string> onComplete, string[] neededPermissions)
		{
			return new FBLoginCommand( onComplete, neededPermissions );
		}
		
		public SNBaseCommand GetLogout(Action onComplete)
		{
			return new FBLogoutCommand( onComplete );
		}
		
		public SNBaseCommand GetDeleteRequest()
		{
			return new FBDeleteRequestCommand();
		}
		
		public SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited)
		{
			return	new FBInviteCommand( inviteParams, onInvited );
		}
		
		/// <summary>
		/// Passes this factory in so the permissions command can build a login command when some
		/// permission is missing.
		/// </summary>
		public SNBaseCommand GetPermissions(string[] perms)
		{
			return new FBPermissionsCommand( perms, this );
		}

		public SNBaseCommand GetUserInfo(Action<SNUserData> onComplete)
		{
			return new FBGetUserInfoCommand( onComplete );
		}

		public SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete)
		{
			return	new FBMakePostCommand(postData, onComplete);
		}

		public SNBaseCommand GetSendReminder( RemainderData data)
		{
			return FBAppRequestCommand.CreateReminderCommand(data);
		}
	}
}
