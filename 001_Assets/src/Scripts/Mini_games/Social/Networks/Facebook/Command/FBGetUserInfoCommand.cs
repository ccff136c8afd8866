/*
 * Requests the current user's profile fields from Graph me, copies them into an SNUserData and
 * stores it before completing. An error or an empty response stores an empty SNUserData.
 */
using System;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBGetUserInfoCommand : SNGetUserInfoCommand
	{
		public FBGetUserInfoCommand (Action<SNUserData> onComplete) : base (onComplete)
		{
		}
		
		public override void Run ()
		{
			FB.API ("me?fields=first_name,last_name,picture,gender,link,timezone,locale,email,birthday", HttpMethod.GET, ParseUserInfo);
		}

		private void ParseUserInfo (IResult result)
		{
			var resultDict = FBParseUtils.GetResultDict (result);
			var user = new SNUserData ();
			if (resultDict != null && resultDict.Count > 0) {
				var data = FBResultDataWrapper.Wrap (resultDict);
				// Absent fields become null strings, because the wrapper returns NullData for
				// missing keys.
				user.id = (string)data["id"];
				user.firstName = (string)data["first_name"];
				user.lastName = (string)data["last_name"];
				// The photo URL is derived from the id.
				user.photoURL = FBPicture.GetPictureUrl (user.id);
                user.email = (string)data["email"];

                var genderData = (FBResultDataWrapper.BaseData)data["gender"];
                // A missing gender defaults to male. Otherwise male is true only for the exact
                // value male.
                if (genderData.value == null)
                {
                    user.male = true;
                }
                else
                {
                    user.male = data["gender"].value.Equals("male");
                }

                user.pageURL = (string)data["link"];
                user.birthday = (string)data["birthday"];
                user.timezone = (string)data["timezone"];
                user.locale = (string)data["locale"];
			}
			
			SetUserData(user);
			CallComplete ();
		}
	}
}
