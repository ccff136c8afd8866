/*
 * Journey map step button. SetData stores the click callback and picks an animator state, and
 * StartBattle, called from the UI, fires that callback.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Journey
{
	public class JourneyStepButton : MonoBehaviour
	{
		private const string CURRENT_TRIGGER = "Current";
		private const string COMPLETE_TRIGGER = "Complete";
		private const string ANIMTAION_PARAM = "withAnimation";

		[SerializeField] protected int _orderId;
		[SerializeField] protected Animator _animator;

		private Action _callback;

		public int orderId { get { return _orderId; } }

		public void SetData(bool? isComplete, Action callback)
		{
			_callback = callback;

			// Null leaves the animator as it is. True sets the Complete trigger without animation,
			// and false sets the Current trigger with animation.
			if (isComplete != null)
			{
				if ((bool)isComplete)
				{
					_animator.SetBool(ANIMTAION_PARAM, false);
					_animator.SetTrigger(COMPLETE_TRIGGER);
				}
				else
				{
					_animator.SetBool(ANIMTAION_PARAM, true);
					_animator.SetTrigger(CURRENT_TRIGGER);
				}
			}
		}

		[UsedImplicitly]
		public virtual void StartBattle()
		{
			if (_callback != null)
			{
				_callback.Fire();
			}
		}
	}
}
