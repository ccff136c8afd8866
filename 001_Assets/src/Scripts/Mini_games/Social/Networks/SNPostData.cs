/*
 * Mutable bundle of fields for one feed post.
 */
namespace NorleTia.Social
{
	public class SNPostData
	{
		public string userID;
		public string caption;
		public string description;
		public string link;
		public string linkCaption;
		public string picture;
	}
}
