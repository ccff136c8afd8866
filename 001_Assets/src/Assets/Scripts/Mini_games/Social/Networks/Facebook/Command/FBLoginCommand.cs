/*
 * Logs the user into Facebook and passes the resulting access token string to the completion
 * callback. A cancelled or failed login passes null.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBLoginCommand : SNBaseCommand
	{
		private Action<string> mOnComplete;
		private IList<string> mNeededPermissions;
		private string mAccessToken;

		public FBLoginCommand (Action<string> onComplete, IList<string> neededPermissions)
		{
			mOnComplete = onComplete;
			mNeededPermissions = neededPermissions;
		}

		public override void Run ()
		{
			bool logWithReadPermissions = true;
			// A permission list that includes publish_actions uses the publish-permission login.
			// Any other list uses the read-permission login.
			if (mNeededPermissions.Contains ("publish_actions")) {
				logWithReadPermissions = false;
			}

			if (logWithReadPermissions) {
				FB.LogInWithReadPermissions (mNeededPermissions, LogedToFB);
			} else {
				FB.LogInWithPublishPermissions (mNeededPermissions, LogedToFB);
			}
		}

		protected override void OnClear ()
		{
			mOnComplete = null;
			mNeededPermissions = null;
			mAccessToken = null;
		}

		protected override void OnComplete ()
		{
			mOnComplete (mAccessToken);
		}

		private void LogedToFB (IResult result)
		{
			// A cancelled dialog and a result with an error both report a null token.
			if (result.Cancelled || !FBParseUtils.TestForErrors(result)) {
				mAccessToken = null;
			} else {
				mAccessToken = AccessToken.CurrentAccessToken.TokenString;
			}
			CallComplete ();
		}
	}
}
