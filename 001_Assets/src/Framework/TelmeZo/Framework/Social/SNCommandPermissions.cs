/*
 * Default permission sets: every getter returns null, which callers read as no permission step;
 * Facebook overrides the login and friends sets.
 */
namespace NorleTia.Social
{
	public class SNCommandPermissions
	{
		public SNCommandPermissions ()
		{
		}
		public virtual string[] GetInitPermissions()
		{
			return null;
		}
		
		public virtual string[] GetLoginPermissions()
		{
			return null;
		}
		
		public virtual string[] GetUserInfoPermissions()
		{
			return null;
		}
		
		public virtual string[] GetFriendsPermissions()
		{
			return null;
		}
		
		public virtual string[] GetMakePostPermissions()
		{
			return null;
		}
	}
}
