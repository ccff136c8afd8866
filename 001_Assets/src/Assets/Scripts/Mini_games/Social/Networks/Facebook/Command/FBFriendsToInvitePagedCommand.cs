/*
 * Loads the user's invitable friends page by page. Run first asks /me/friends for the total count
 * and requests me/invitable_friends only when that count is above zero. Each page is parsed into
 * SNInviteFriend entries and reported with CallCompleteWithoutClear. The latest page result is
 * kept in _currentResult, so HasNextPage and GetNextPage can build the next cursor query from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBFriendsToInvitePagedCommand : SNFriendsToInvitePagedCommand
	{
		/// <summary>
		/// A parsing step that takes longer than this many seconds gets a trace log entry.
		/// </summary>
		private const float WARN_TIME_SECONDS = 1f;
		private const string INVITABLE_FRIENDS_COMMAND = "me/invitable_friends?";
		
		/// <summary>
		/// Holds the last page response and is replaced on every parsed page. GetNextPage and
		/// HasNextPage read its paging cursors.
		/// </summary>
		private IResult _currentResult;
				
		public FBFriendsToInvitePagedCommand (Action<IList<SNInviteFriend>> onComplete) : base (onComplete)
		{
		}

		public override void Run ()
		{
			FB.API ("/me/friends", HttpMethod.GET, ParseAllFriends);
		}

		private void ParseAllFriends (IResult result)
		{
			int totalFriendsCount = FBInstalledFriendsCommand.ParseTotalFriendsCount (result);
			if (totalFriendsCount > 0) {
				FB.API (INVITABLE_FRIENDS_COMMAND, HttpMethod.GET, ParseInviteFriends);
			} else {
				CallComplete ();
			}
		}

		private void ParseInviteFriends (IResult result)
		{
			TryParseInviteFriends (result);
			CallCompleteWithoutClear ();
		}
		
		private void TryParseInviteFriends(IResult result)
		{
			_currentResult = result;
			var watch = new Stopwatch ();
			watch.Start();
			
			var data = FBParseUtils.GetDataArray (result);
			
			if (watch.Elapsed.TotalSeconds > WARN_TIME_SECONDS) {
				Log.Trace ("[FBFriends] FBParseUtils.GetDataArray of {0} friends lasted {1}", data.Count, watch.Elapsed);
			}
			
			TryParseInviteFriends(data);
		}

		private void TryParseInviteFriends (IList<object> result)
		{
			var data = FBResultDataWrapper.Wrap (result);

			var watch = new Stopwatch ();
			watch.Start();
			
			for (int i = 0; i < data.count; i++) {
				var item = data[i];
				// The invitable friend's id is stored as the invite token and is also used to
				// build the picture URL.
				var friend = new SNInviteFriend(
						(string)item["id"], (string)item["name"], FBPicture.GetPictureUrl((string)item["id"]));
				AddInvitableFriend (friend);
			}
			
			if (watch.Elapsed.TotalSeconds > WARN_TIME_SECONDS) {
				Log.Trace ("[FBFriends] Parsing of {0} friends lasted {1}", data.count, watch.Elapsed);
			}
		}
		
		public override void GetNextPage ()
		{
			string nextQuery;
			if (FBParseUtils.TryGetNextPagingQuery (INVITABLE_FRIENDS_COMMAND, _currentResult, out nextQuery)) {
				FB.API (nextQuery, HttpMethod.GET, ParseInviteFriends);
			} else {
				CallCompleteWithoutClear ();
			}
		}
		
		public override bool HasNextPage ()
		{
			string nextQuery;
			return FBParseUtils.TryGetNextPagingQuery (INVITABLE_FRIENDS_COMMAND, _currentResult, out nextQuery);
		}
	}
}
