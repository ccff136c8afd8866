/*
 * Base for post commands: a subclass reads postData, records the outcome with
 * SetIsPostedSuccessful and completes. The flag starts false, so the callback gets false unless
 * the subclass sets it.
 */
using System;

namespace NorleTia.Social
{
	public abstract class SNMakePostCommand : SNBaseCommand
	{
		private Action<bool> mOnComplete;
		private bool	     mPostedSuccessful;

		protected SNPostData postData {
			get; private set;
		}

		public SNMakePostCommand(SNPostData postData, Action<bool> onComplete)
		{
			this.postData = postData;
			mOnComplete = onComplete;
		}

		protected override void OnComplete()
		{
			mOnComplete(mPostedSuccessful);
		}

		protected override void OnClear()
		{
			mOnComplete = null;	
			postData	 = null;
		}

		protected void SetIsPostedSuccessful(bool value)
		{
			mPostedSuccessful = value;
		}


	}
}
