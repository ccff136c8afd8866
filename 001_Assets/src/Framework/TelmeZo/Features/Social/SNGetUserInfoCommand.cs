/*
 * Base for user-info commands: a subclass stores the result with SetUserData, which turns null
 * strings into empty ones, and completion passes it to the callback, or passes null if nothing was
 * set.
 */
using System;

namespace NorleTia.Social
{
	public abstract class SNGetUserInfoCommand : SNBaseCommand
	{
		Action<SNUserData> mOnComplete;

		SNUserData mUserData;

		public SNGetUserInfoCommand(Action<SNUserData> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected override void OnClear()
		{
			mUserData = null;
			mOnComplete = null;
		}

		protected override void OnComplete()
		{
			mOnComplete(mUserData);
		}

		protected void SetUserData( SNUserData userData )
		{
			mUserData = userData;
			mUserData.SetNullStringsToEmpty();
		}
	}
}
