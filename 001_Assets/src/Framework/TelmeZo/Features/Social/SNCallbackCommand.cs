/*
 * Commands that do no work of their own: Run completes at once and hands the callback either
 * nothing or a result fixed at construction. Because completion happens inside Run, the network
 * queue moves on to its next command before Run returns.
 */
using System;
using NorleTia;

namespace NorleTia.Social
{

	public class SNCallbackCommand : SNBaseCommand
	{
		Action mOnComplete;
		public SNCallbackCommand( Action onComplete = null )
		{
			this.mOnComplete = onComplete;
		}
		public override void Run ()
		{
			this.CallComplete();
		}
		protected override void OnClear ()
		{
			mOnComplete     = null;
		}

		protected override void OnComplete ()
		{
			mOnComplete.Fire();			
		}
	}

	public class SNCallbackCommand<T> : SNBaseCommand
	{
		T			mResult;
		Action<T>	mOnComplete;

		public SNCallbackCommand( Action<T> onComplete, T result)
		{
			mOnComplete = onComplete;
			mResult     = result;
		}
		public override void Run ()
		{
			this.CallComplete();
		}
		protected override void OnClear ()
		{
			mOnComplete     = null;
		}

		protected override void OnComplete ()
		{
			mOnComplete.Invoke( mResult );			
		}
	}
}
