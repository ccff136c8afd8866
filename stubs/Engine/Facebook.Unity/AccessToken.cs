// Stand-in for the Facebook Unity SDK's AccessToken (SDK not available here): the token of the logged-in user, if any.
namespace Facebook.Unity
{
	public class AccessToken
	{
		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}

		/// <summary>The token of the logged-in user; null while nobody is logged in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }
		public string UserId { get; }
	}
}
