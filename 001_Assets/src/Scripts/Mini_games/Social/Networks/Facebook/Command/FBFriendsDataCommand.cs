/*
 * Fetches every friend of the user with first name, last name and picture, following Graph paging.
 * Each page is parsed into SNFriendData entries and added, and ParseAllFriends requests the next
 * page until no cursor is left, then completes.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBFriendsDataCommand : SNFriendsDataCommand
	{
		private const string BASE_QUERY = "/me/friends?fields=first_name,last_name,picture";

		public FBFriendsDataCommand (Action<IList<SNFriendData>> onComplete) : base (onComplete)
		{
		}

		public override void Run ()
		{
			Next (BASE_QUERY);
		}

		private void ParseAllFriends (IResult result)
		{
			ProcessData (result);
			string nextQuery;
			// Next pages reuse BASE_QUERY with the after cursor appended, so the fields list is
			// kept on every page.
			if (FBParseUtils.TryGetNextPagingQuery (BASE_QUERY, result, out nextQuery)) {
				Next (nextQuery);
			} else {
				CallComplete ();
			}
		}

		private void ProcessData (IResult result)
		{
			IList<object> items = FBParseUtils.GetDataArray (result);
			if (items == null) {
				return;
			}
			foreach (object item in items) {
				FBResultDataWrapper.BaseData details = FBResultDataWrapper.Wrap (item);
				var friend = ParseFriend (details);
				Add (friend);
			}
		}

		private static SNFriendData ParseFriend (FBResultDataWrapper.BaseData data)
		{
			string id = data["id"].value.ToString ();
			string firstName = data["first_name"].value.ToString ();
			string lastName = data["last_name"].value.ToString ();
			// The avatar URL is built from the id, not from the picture field returned by the
			// query.
			string avatarURL = FBPicture.GetPictureUrl (id);
			return new SNFriendData (id, firstName, lastName, avatarURL);
		}

		private void Next (string query)
		{
			FB.API (query, HttpMethod.GET, ParseAllFriends);
		}
	}
}
