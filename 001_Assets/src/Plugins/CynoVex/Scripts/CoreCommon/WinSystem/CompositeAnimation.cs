/*
 * Runs several open/close animations as one. Show and Close start every child with a shared
 * callback, and the caller's callback fires once, only when no child reports progress. The
 * starting flags stop children that finish synchronously from completing the whole mid-loop. The
 * direct call after the loop covers the case where all children finish at once, including an empty
 * array.
 */
using System;

namespace NorleTia.WinSystem
{
	public class CompositeAnimation : IOpenCloseAnimation
	{
		private Action _onShowComplete;
		private Action _onCloseComplete;
		
		private IOpenCloseAnimation[] _animArray;
		private bool _isShowStarting;
		private bool _isCloseStarting;

		public CompositeAnimation(IOpenCloseAnimation[] array)
		{
			_animArray = array;
		}

		public bool isShowInProgress
		{
			get
			{
				foreach (IOpenCloseAnimation anim in _animArray)
				{
					if (anim.isShowInProgress)
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool isCloseInProgress
		{
			get
			{
				foreach (IOpenCloseAnimation anim in _animArray)
				{
					if (anim.isCloseInProgress)
					{
						return true;
					}
				}

				return false;
			}
		}

		public void ResetToCloseState()
		{
			foreach (IOpenCloseAnimation anim in _animArray)
			{
				anim.ResetToCloseState();
			}
			// Dropping the callbacks means an interrupted show or close never reports completion.
			_onCloseComplete = null;
			_onShowComplete = null;
		}
		
		public void Show(Action onComplete)
		{
			_onShowComplete = onComplete;

			_isShowStarting = true;
			foreach (IOpenCloseAnimation anim in _animArray)
			{
				anim.Show(OnShowComplete);
			}
			_isShowStarting = false;
			OnShowComplete();
		}

		public void Close(Action onComplete)
		{
			_onCloseComplete = onComplete;

			_isCloseStarting = true;
			foreach (IOpenCloseAnimation anim in _animArray)
			{
				anim.Close(OnCloseComplete);
			}
			_isCloseStarting = false;
			OnCloseComplete();
		}

		private void OnShowComplete()
		{
			if (_isShowStarting || isShowInProgress)
			{
				return;
			}
			
			// Cleared after the call so later child callbacks cannot fire it a second time.
			if (_onShowComplete != null)
			{
				_onShowComplete();
				_onShowComplete = null;
			}
		}

		private void OnCloseComplete()
		{
			if (_isCloseStarting || isCloseInProgress)
			{
				return;
			}
			
			if (_onCloseComplete != null)
			{
				_onCloseComplete();
				_onCloseComplete = null;
			}
		}
	}
}
