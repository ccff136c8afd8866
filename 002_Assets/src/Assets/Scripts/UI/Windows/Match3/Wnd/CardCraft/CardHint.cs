/*
 * One tappable card hint label driven by an Animator: ActivateTrigger fires the tap trigger and
 * plays the hint sound, Reset fires the reset trigger, and an animation event calling
 * AnimationCompleteHandler raises OnAnimationComplete, which CardHintContainer uses to chain
 * hints.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System;
    using Audio;
    using UnityEngine;

    public class CardHint : MonoBehaviour
    {
        private const string TAP_TRIGGER = "tap";
        private const string RESET_TRIGGER = "reset";

        [SerializeField]
        protected Animator _animator;

        [SerializeField]
        protected UILabel _label;

        public event Action OnAnimationComplete;

        public void SetText(string text)
        {
            _label.text = text;
        }

        public void ActivateTrigger()
        {
            _animator.SetTrigger(TAP_TRIGGER);
            M3AudioController.PlayEvent(EAudioEventTag.HintShow);
        }

        public void Reset()
        {
            _animator.SetTrigger(RESET_TRIGGER);
        }

        /// <summary> This function calls by animation event. </summary>
        protected void AnimationCompleteHandler()
        {
            OnAnimationComplete.Fire();
        }
    }
}
