/*
 * Plays the deck's shuffle-in and shuffle-out animations through Animator triggers, ignoring a
 * request for the state it is already in.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Battle
{
	public class SmallCardDeckView : MonoBehaviour
	{
		[SerializeField]
		protected Animator _animator;

		/// <summary>
		/// Null until the first call, so the first call of either method always plays.
		/// </summary>
		private bool? _currentStateIsIn;
		private const string SHUFFLE_IN = "shuffleIn";
		private const string SHUFFLE_OUT = "shuffleOut";

		private void ResetTriggers()
		{
			_animator.ResetTrigger(SHUFFLE_IN);
			_animator.ResetTrigger(SHUFFLE_OUT);
		}
		
		public void ShuffleOut()
		{
			if (_currentStateIsIn != null && !_currentStateIsIn.Value)
			{
				return;
			}
			_currentStateIsIn = false;
			
			// Clearing both triggers first keeps a still-pending opposite trigger from firing
			// after this one.
			ResetTriggers();
			_animator.SetTrigger(SHUFFLE_OUT);
		}
		
		public void ShuffleIn()
		{
			if (_currentStateIsIn != null && _currentStateIsIn.Value)
			{
				return;
			}
			_currentStateIsIn = true;
			
			ResetTriggers();
			_animator.SetTrigger(SHUFFLE_IN);
		}
	}
}
