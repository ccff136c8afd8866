// Stand-in for the Facebook Unity SDK's FB, 7.x API (SDK not available here): Init initializes with the app id of
// FacebookSettings and calls back on the next engine frame. Nobody is logged in: a login ends cancelled (no one answers
// its dialog), and Graph API calls and dialogs call back with an error ("not logged in"). Only a test may log a user in,
// through FB.testOnlyUserId. Answers come on the next engine frame, as the SDK's come later from its native side.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity.Settings;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		DELETE
	}

	public static class FB
	{
		const string NotLoggedIn = "not logged in";

		static bool s_initCalled;

		/// <summary>
		/// For tests only: the game and the host never set it. The Facebook user id that a login signs in as, as if the
		/// user accepted the login dialog. Unset, every login ends cancelled.
		/// </summary>
		public static string testOnlyUserId;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return IsInitialized && AccessToken.CurrentAccessToken != null; } }

		/// <summary>Initializes for FacebookSettings.AppId; a second call only warns, as the SDK does.</summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			string appId = FacebookSettings.AppId;
			if (string.IsNullOrEmpty(appId)) throw new ArgumentException("appId cannot be null or empty!");
			if (IsInitialized || s_initCalled)
			{
				Debug.LogWarning("FB.Init() has already been called.  You only need to call this once and only once.");
				return;
			}
			Debug.Log("FB.Init: app " + appId);
			s_initCalled = true;
			NextFrame(() =>
			{
				IsInitialized = true;
				Debug.Log("FB: initialized, logged in: " + IsLoggedIn);
				if (onInitComplete != null) onInitComplete();
			});
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			RequireInit();
			AccessToken.CurrentAccessToken = null;
			Debug.Log("FB.LogOut");
		}

		/// <summary>A Graph API call: there is no Graph API here, so it answers with an error result.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			RequireInit();
			if (string.IsNullOrEmpty(query)) throw new ArgumentNullException(nameof(query), "The query param cannot be null or empty");
			string error = IsLoggedIn ? "no Graph API server here" : NotLoggedIn;
			Debug.Log("FB.API " + method + " " + query + ": " + error);
			Answer(callback, FacebookResult.Failed(error));
		}

		/// <summary>The app request dialog: an error result while nobody is logged in, else cancelled (no one answers it).</summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			RequireInit();
			if (string.IsNullOrEmpty(message)) throw new ArgumentNullException(nameof(message), "message cannot be null or empty!");
			Debug.Log("FB.AppRequest to " + (to == null ? "(chosen in the dialog)" : string.Join(",", to)) + ": " + message);
			Answer(callback, IsLoggedIn ? FacebookResult.CancelledByUser() : FacebookResult.Failed(NotLoggedIn));
		}

		/// <summary>The feed dialog: an error result while nobody is logged in, else cancelled (no one answers it).</summary>
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture,
			string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			RequireInit();
			Debug.Log("FB.FeedShare to " + toId + ": " + link);
			Answer(callback, IsLoggedIn ? FacebookResult.CancelledByUser() : FacebookResult.Failed(NotLoggedIn));
		}

		static void LogIn<T>(IEnumerable<string> permissions, FacebookDelegate<T> callback) where T : IResult
		{
			RequireInit();
			List<string> granted = permissions == null ? new List<string>() : permissions.ToList();
			Debug.Log("FB login asked for: " + string.Join(",", granted));
			NextFrame(() =>
			{
				string userId = testOnlyUserId;
				FacebookResult result;
				if (string.IsNullOrEmpty(userId))
				{
					result = FacebookResult.CancelledByUser();
				}
				else
				{
					var token = new AccessToken(Guid.NewGuid().ToString("N"), userId);
					AccessToken.CurrentAccessToken = token;
					result = FacebookResult.Of(new Dictionary<string, object>
					{
						{ "access_token", token.TokenString },
						{ "user_id", token.UserId },
						{ "permissions", string.Join(",", granted) }
					});
				}
				Debug.Log("FB login: " + (result.Cancelled ? "cancelled" : "logged in as " + userId));
				if (callback != null) callback((T)(IResult)result);
			});
		}

		static void Answer<T>(FacebookDelegate<T> callback, FacebookResult result) where T : IResult
		{
			NextFrame(() =>
			{
				if (callback != null) callback((T)(IResult)result);
			});
		}

		/// <summary>The SDK answers on a later frame than it was asked in, on the engine loop's thread.</summary>
		static void NextFrame(Action action) { EngineLoop.Post(EngineLoop.world, action); }

		/// <summary>As in the SDK, every call but Init needs FB.Init to have been called.</summary>
		static void RequireInit()
		{
			if (!IsInitialized && !s_initCalled) throw new NullReferenceException("Facebook object is not yet loaded.  Did you call FB.Init?");
		}
	}
}
