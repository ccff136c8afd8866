/*
 * Immutable invitable-friend record. avatarUrl and userName expose the photo URL and name through
 * ISocialFriend, and ToString prints the invite token as id.
 */
namespace NorleTia.Social
{
	public class SNInviteFriend : ISocialFriend
	{
		public readonly string inviteToken;
		public readonly string name;
		public readonly string photoUrl;

		public SNInviteFriend(string aInviteToken, string aName, string aPhotoUrl)
		{
			inviteToken = aInviteToken;
			name = aName;
			photoUrl = aPhotoUrl;
		}

		public string avatarUrl
		{
			get { return photoUrl; }
		}

		public string userName
		{
			get { return name; }
		}

		public override string ToString()
		{
			return string.Format("id={0} name={1} photoUrl={2}", inviteToken, name, photoUrl);
		}
	}
}
