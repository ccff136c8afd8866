/*
 * Collects the ids of the user's friends who have the app installed. Run reads the total friend
 * count from /me/friends, then requests every friend in one call with fields=installed and limit
 * set to that count. A count of zero completes at once. ParseTotalFriendsCount is shared with the
 * paged invite command.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBInstalledFriendsCommand : SNInstalledFriendsCommand
	{
		public FBInstalledFriendsCommand (Action<IList<string>> onComplete) : base (onComplete) { }

		public override void Run ()
		{
			FB.API ("/me/friends", HttpMethod.GET, ParseAllFriends);
		}

		private void ParseAllFriends (IResult result)
		{
			int totalFriendsCount = ParseTotalFriendsCount (result);
			if (totalFriendsCount > 0) {
				FB.API ("me/friends?fields=installed&limit=" + totalFriendsCount, HttpMethod.GET, ParseInstalledFriends);
			} else {
				CallComplete ();
			}
		}

		private void ParseInstalledFriends (IResult result)
		{
			TryParseInstalledFriends (result);
			CallComplete ();
		}

		private void TryParseInstalledFriends (IResult result)
		{
			IList<object> data = FBParseUtils.GetDataArray (result);
			if (data == null) {
				return;
			}
			foreach (object item in data) {
				var itemData = FBResultDataWrapper.Wrap (item);
				bool installed;
				// A missing or unparsable installed value leaves installed false, so that friend
				// is only traced and not added.
				bool.TryParse ((string)itemData ["installed"], out installed);
				if (installed) {
					AddFriendID ((string)itemData ["id"]);
				} else {
					Log.Trace ("[FBInstalledFriendsCommand] not installed friend: " + (string)itemData);
				}
			}
		}
		
		public static int ParseTotalFriendsCount (IResult result)
		{
			var data = FBParseUtils.GetWrapResultDict (result);
			int count = 0;
			// Missing keys resolve to NullData through the wrapper, so an absent summary or an
			// error result yields a count of 0.
			var countValue = data ["summary"]["total_count"].value;
			if (countValue != null) {
				int.TryParse (countValue.ToString (), out count);
			}
			return count;
		}
	}
}
