/*
 * Animation that does nothing: it is never in progress and invokes each completion callback
 * immediately, inside Show or Close.
 */
using System;

namespace NorleTia.WinSystem
{
	public class WindowEmptyAnimation : IOpenCloseAnimation
	{
		public bool isShowInProgress
		{
			get { return false; }
		}

		public bool isCloseInProgress
		{
			get { return false; }
		}

		public void ResetToCloseState()
		{
		}

		public void Show(Action onComplete)
		{
			onComplete.Fire();
		}

		public void Close(Action onComplete)
		{
			onComplete.Fire();
		}
	}
}
