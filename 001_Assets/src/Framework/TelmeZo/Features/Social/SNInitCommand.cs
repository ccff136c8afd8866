/*
 * Base for init commands: completion reports the subclass's initedSuccessful flag, read at that
 * moment, to the callback.
 */
using System;

namespace NorleTia.Social
{
	public abstract class SNInitCommand: SNBaseCommand
	{
		Action<bool> mOnComplete;

		protected abstract bool initedSuccessful {
			get;
		}

		public SNInitCommand(Action<bool> onComplete)
		{
			mOnComplete = onComplete;
		}

		protected override void OnClear()
		{
			mOnComplete	 = null;
		}
		
		protected override void OnComplete()
		{
			mOnComplete(initedSuccessful);
		}

		
	}
}
