/*
 * Facebook permission sets: login requests the public profile, email and friends, and friend
 * loading requests friends. The other sets stay null from the base class, so no permission check
 * is queued before user info or posts.
 */
namespace NorleTia.Social.FacebookNS
{
	public class FBCommandPermissions : SNCommandPermissions
	{
		public const string PERM_PUBLISH_ACTIONS = "publish_actions";
		
		protected const string PERM_PUBLIC_PROFILE = "public_profile";
		protected const string PERM_USER_FRIENDS = "user_friends";
		protected const string PERM_EMAIL = "email";
		
		public FBCommandPermissions()
		{
		}
		
		public override string[] GetLoginPermissions()
		{      
			return new string[] {
				PERM_PUBLIC_PROFILE, 
				PERM_EMAIL, 
				PERM_USER_FRIENDS
			}; 
		}
		
		public override string[] GetFriendsPermissions()
		{
			return new string[]{PERM_USER_FRIENDS};
		}
	}
}
