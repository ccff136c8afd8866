/*
 * Builds a Graph profile picture URL for a user id. SetPictureHeight replaces the default size
 * option for all later URLs.
 */
namespace NorleTia.Social.FacebookNS
{
	public static class FBPicture
	{
		private static string s_pictureOptions = "?type=normal";

		public static string GetPictureUrl (string userId)
		{
			return "http://graph.facebook.com/" + userId + "/picture" + s_pictureOptions;
		}
		
		public static void SetPictureHeight (int height)
		{
			s_pictureOptions = "?height=" + height;
		}
	}
}
