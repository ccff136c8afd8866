/*
 * Reads the user's current Facebook permissions from me/permissions and adds each one whose status
 * is granted. It then finishes through the base OnRequestCompleted, including when the response is
 * null or has no data.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBPermissionsCommand : SNPermissionsCommand
	{
		public FBPermissionsCommand (string[] perms, ISNBaseFactory factory) : base (perms, factory) { }

		public override void Run ()
		{
			FB.API ("me/permissions", HttpMethod.GET, OnRequestCompleted);
		}

		private void OnRequestCompleted (IResult result)
		{
			TryToParseResponse (result);

			OnRequestCompleted ();
		}

		private void TryToParseResponse (IResult result)
		{
			// A null result is logged as an exception, and no permissions are added.
			if (result == null) {
				UnityEngine.Debug.LogException (new Exception ("[FB] Permissions error response: null response"));
				return;
			}

			IList<object> data = FBParseUtils.GetDataArray (result);
			if (data == null) {
				return;
			}
			for (int i = 0; i < data.Count; i++) {
				var item = FBResultDataWrapper.Wrap (data [i]);
				if (item["status"].value.Equals("granted")) {
					AddPermission ((string)item ["permission"]);
				}
			}
		}
	}
}
