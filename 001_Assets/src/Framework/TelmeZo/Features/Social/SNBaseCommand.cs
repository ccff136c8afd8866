/*
 * Base for one-shot commands. A subclass does its work in Run and calls CallComplete, which
 * invokes its callback through OnComplete, announces completion on the static CompleteEvent unless
 * the command is marked internal, and then clears it. Once a command is cleared, later completions
 * are ignored.
 */
using System;

namespace NorleTia.Social
{
	public abstract class SNBaseCommand
	{
		bool mIsCleared = false;
		bool		mInternalCommand = false;
		public static event Action<SNBaseCommand> CompleteEvent;
		
		public abstract void Run ();
		protected abstract void OnClear();
		protected abstract void OnComplete();

		protected bool isCleared { get { return this.mIsCleared; }}

		public virtual void MarkAsInternal()
		{
			mInternalCommand = true;
		}

		public virtual void Clear()
		{
			if( mIsCleared )
			{
				return;
			}

			mIsCleared = true;
			OnClear();
		}
		
		protected void CallComplete()
		{
			if( mIsCleared )
			{
				return;
			}
			
			OnComplete();
			if( !mInternalCommand )
			{
				CompleteEvent.Fire(this);
			}
			Clear();
		}

		/// <summary>
		/// Leaves the command uncleared, so it can complete again.
		/// </summary>
		protected void CallCompleteWithoutClear()
		{
			if( mIsCleared )
			{
				return;
			}

			OnComplete();

			if( !mInternalCommand )
			{
				CompleteEvent.Fire(this);
			}
		}
	}
}
