/*
 * Invite data; callers set either the invited or the excluded friend IDs.
 */
namespace NorleTia.Social
{
	public class SNInviteParams
	{
		public string	postingMessage;
		public string	postingTitle;
		public string[]	invitingFriends;
		public string[]	excludeFriends;

		public SNInviteParams()
		{
		}
	}
}
