/*
 * Passes a photo URL through an optional redirector. A null URL becomes empty, and a null
 * redirector returns the URL unchanged.
 */
namespace NorleTia.Social.OK
{
	public static class PhotRedirectExtensions
	{
		public static string RedirectSafe(this IPhotoRedirect thisObj, string photoUrl)
		{
			string result = photoUrl ?? string.Empty;
			return thisObj != null ? thisObj.Redirect(result) : result;
		}
	}
}
