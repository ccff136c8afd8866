/*
 * Drives window open and close animations with Animator triggers, and leaves callback tracking to
 * an OpenCloseAnimation created on first use. Show and Close reset the opposite trigger before
 * setting their own, so a stale trigger is not consumed after a change of direction.
 * OnAnimationComplete is private, so it is reached by name from outside, for example by an
 * animation event.
 */
using NorleTia.WinSystem;
using System;
using UnityEngine;

namespace UI.Windows
{
	public class OpenCloseAnimator : MonoBehaviour, IOpenCloseAnimation
	{
		// Inspector API
		[SerializeField]
		protected string _openTrigger;

		[SerializeField]
		protected string _closeTrigger;

		[SerializeField]
		protected Animator _animator;

		[SerializeField]
		protected string _optionalResetTrigger;

		// Fields
		private OpenCloseAnimation _baseHolder;

		// Properties
		private OpenCloseAnimation baseHolder
		{
			get
			{
				if (_baseHolder == null)
				{
					_baseHolder = new OpenCloseAnimation();
				}
				return _baseHolder;
			}
		}

		// Window api
		public bool isShowInProgress
		{
			get
			{ 
				return this.baseHolder.isShowInProgress; 
			}
		}

		public bool isCloseInProgress
		{
			get
			{
				return this.baseHolder.isCloseInProgress;
			}
		}

		public void ResetToCloseState()
		{
			_animator.ResetTrigger( _openTrigger );
			_animator.ResetTrigger( _closeTrigger );
			// The reset trigger is optional; an empty name skips it.
			if ( !string.IsNullOrEmpty( _optionalResetTrigger ) )
			{
				_animator.SetTrigger( _optionalResetTrigger );
			}

			this.baseHolder.ResetToCloseState();
		}

		public void Show( Action onComplete )
		{
			_animator.ResetTrigger( _closeTrigger );
			_animator.SetTrigger( _openTrigger );
			this.baseHolder.Show( onComplete );
		}

		public void Close( Action onComplete )
		{
			_animator.ResetTrigger( _openTrigger );
			_animator.SetTrigger( _closeTrigger );
			this.baseHolder.Close( onComplete );
		}

		// Internal
		private void OnAnimationComplete()
		{
			// Invokes the stored show callback if there is one, otherwise the close callback.
			this.baseHolder.OnAnimationComplete();
		}
	}
}
