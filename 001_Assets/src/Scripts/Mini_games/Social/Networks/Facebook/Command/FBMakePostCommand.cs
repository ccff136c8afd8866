/*
 * Shares a post from SNPostData to a Facebook feed and reports success whenever the dialog was not
 * cancelled.
 */
using System;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBMakePostCommand : SNMakePostCommand
	{
		public FBMakePostCommand (SNPostData postData, Action<bool> onComplete) : base (postData, onComplete) { }

		public override void Run ()
		{
			// An empty userID is filled from the current access token before sharing.
			if (string.IsNullOrEmpty (postData.userID)) {
				postData.userID = AccessToken.CurrentAccessToken.UserId;
			}

			FB.FeedShare (postData.userID, new Uri (postData.link), postData.linkCaption, postData.caption,
				postData.description, new Uri (postData.picture), string.Empty, OnCallback);
		}

		private void OnCallback (IResult result)
		{
			SetIsPostedSuccessful (!result.Cancelled);

			CallComplete ();
		}
	}
}
