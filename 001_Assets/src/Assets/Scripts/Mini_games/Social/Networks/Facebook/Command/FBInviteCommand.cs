/*
 * Opens the Facebook app request dialog aimed at friends who are not app users, with the title and
 * message from SNInviteParams. The dialog callback copies the returned recipient ids into
 * mInvitedFriends, and OnComplete hands them to the caller only when at least one friend was
 * invited.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBInviteCommand : SNBaseCommand
	{
		private SNInviteParams mParams;
		private Action<IList<string>> mOnInvited;

		private string[] mInvitedFriends;

		public FBInviteCommand (SNInviteParams inviteParams, Action<IList<string>> onInvited)
		{
			mParams = inviteParams;
			mOnInvited = onInvited;
		}

		public override void Run ()
		{
			string message = mParams.postingMessage;
			string[] selectTo = {"app_non_users"};
			FB.AppRequest(message, null, selectTo, null, null, string.Empty, mParams.postingTitle, OnComplete);
		}

		protected override void OnComplete ()
		{
			if (mInvitedFriends != null && mInvitedFriends.Length > 0) {
				mOnInvited (mInvitedFriends);
			}
		}

		protected override void OnClear ()
		{
			mOnInvited = null;
			mParams = null;
			mInvitedFriends = null;
		}
		
		private void OnComplete (IResult result)
		{
			var resultData = FBParseUtils.GetWrapResultDict (result);
			var to = resultData ["to"];
			if (to.count > 0) {
				// The array length follows the wrapped to list. A missing to key gives a count of
				// 0 and leaves the array null.
				mInvitedFriends = new string[to.count];
				for (int i = 0; i < mInvitedFriends.Length; i++) {
					mInvitedFriends[i] = to[i];
				}
			}
			CallComplete ();
		}
	}
}
