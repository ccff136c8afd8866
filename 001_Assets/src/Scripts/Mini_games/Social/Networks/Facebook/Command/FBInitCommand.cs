using System;
using NorleTia.Social.Facebook;
using Facebook.Unity;
using UnityEngine;

namespace NorleTia.Social.FacebookNS
{
	public class FBInitCommand : SNInitCommand
	{
		public FBInitCommand(Action<bool> onComplete) : base(onComplete) { }

		public override void Run ()
		{
			if (initedSuccessful) {
				InitComplete ();
				return;
			}

			Log.Write ("FBInitCommand", "FB.Init");

			FacebookInitializer.Init (InitComplete);
		}
		
		protected override bool initedSuccessful {
			get { return FacebookInitializer.state == FacebookInitializer.InitializationState.Initialized; }
		}
					
		private void InitComplete ()
		{
			string token = AccessToken.CurrentAccessToken != null
				? "hidden"
				: "null";
			string userId = AccessToken.CurrentAccessToken != null
				? AccessToken.CurrentAccessToken.UserId
				: "null";
				
			Log.Write ("FBInitCommand", "InitComplete FB.IsLoggedIn={0} AccessToken.CurrentAccessToken.TokenString=({1}) FBUserId={2}",
			           FB.IsLoggedIn, token, userId);

#if UNITY_ANDROID
			AndroidJNIHelper.debug = false;
#endif
            
			CheckToken ();
		}

		private void CheckToken ()
		{
			if (FB.IsLoggedIn) {
				FB.API ("me?access_token=" + AccessToken.CurrentAccessToken.TokenString, HttpMethod.GET, OnCheckTokenComplete);
			} else {
				CallComplete ();
			}
		}

		private void OnCheckTokenComplete (IResult result)
		{
			Log.Write ("FBInitCommand", "OnCheckTokenComplete result.Cancelled={0} result.Error={1}", result.Cancelled, result.Error);
			
			if (result.Cancelled || !FBParseUtils.TestForErrors(result)) {
				var cmd = new FBLogoutCommand (CallComplete);
				cmd.MarkAsInternal ();
				cmd.Run ();
			} else {
				CallComplete ();
			}
		}
	}
}
