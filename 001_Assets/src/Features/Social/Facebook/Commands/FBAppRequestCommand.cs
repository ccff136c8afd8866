/*
 * Sends a Facebook app request with a message to a list of user IDs, and also builds reminder
 * commands from RemainderData; it completes once the SDK callback returns.
 */
using UnityEngine;

using Facebook.Unity;

namespace NorleTia.Social.FacebookNS
{
	public class FBAppRequestCommand : SNBaseCommand
	{
		string[]				mToIDs;
		string					mMessage;

		public FBAppRequestCommand( string[] toIDs, string message)
		{
			mToIDs		= toIDs;
			mMessage	= message;
		}

		public static SNBaseCommand CreateReminderCommand( RemainderData data)
		{
			return new FBAppRequestCommand(data.recieverIds, data.message);
		}



		public override void Run ()
		{
			// Passes no filters, exclusions or recipient cap, and an empty data string and title;
			// the reply arrives in the overload that takes an IResult.
			FB.AppRequest(mMessage, 
			              mToIDs,
			              null,
			              null,
			              null,
			              string.Empty,
			              string.Empty,
			              OnComplete);
		}

		
		protected override void OnClear ()
		{
		}
		protected override void OnComplete ()
		{
		}

		void OnComplete( global::Facebook.Unity.IResult result)
		{
			FBParseUtils.TestForErrors(result);
			CallComplete();
		}
	}
}
