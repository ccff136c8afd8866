/*
 * Deletes the current user's pending app requests that belong to this app in two Graph API calls.
 * Run fetches me/apprequests, OnGetRequestsCallback gathers the ids of matching requests into one
 * batched DELETE query, and OnDeletionCompleted logs any error. An empty list, a parse exception
 * and a finished delete all end in CallComplete.
 */
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using Facebook.Unity.Settings;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace NorleTia.Social.FacebookNS
{
	public class FBDeleteRequestCommand : SNBaseCommand
	{
		public FBDeleteRequestCommand ()
		{
		}

		public override void Run ()
		{
			FB.API ("me/apprequests", HttpMethod.GET, OnGetRequestsCallback);
		}

		protected override void OnClear ()
		{
		}

		protected override void OnComplete ()
		{
		}

		private void OnGetRequestsCallback (IResult result)
		{
			var items = FBParseUtils.GetDataArray (result);
			if (items != null && items.Count > 0) {
				var requestIds = new StringBuilder ();
				requestIds.Append ("/?ids=");
				// addedCount puts commas only between ids, so two matches give /?ids=111,222 with
				// no trailing comma.
				int addedCount = 0;
				for (int i = 0; i < items.Count; i++) {
					try {
						var dict = items [i] as IDictionary<string, object>;
						var application = dict ["application"] as IDictionary<string, object>;
						// Requests sent by other apps are skipped by comparing their application
						// id with the configured app id.
						if ((application ["id"] as string) == FacebookSettings.AppId) {
							if (addedCount > 0) {
								requestIds.Append (',');
							}
							requestIds.Append (dict ["id"]);
							addedCount++;
						}
					} catch (System.Exception e) {
						Debug.LogException (e);
						CallComplete ();
						return;
					}
				}
				FB.API (requestIds.ToString (), HttpMethod.DELETE, OnDeletionCompleted);
			} else {
				CallComplete ();
			}
		}

		private void OnDeletionCompleted (IResult result)
		{
			FBParseUtils.TestForErrors (result);
			CallComplete ();
		}
	}
}
