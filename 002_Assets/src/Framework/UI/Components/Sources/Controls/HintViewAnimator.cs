/*
 * Variant of HintView that opens and closes through Animator triggers and fixed waits instead of
 * scale tweens. A message that arrives while the hint is not Closed is stored in _pendedMessage.
 * It is shown when the close coroutine reaches Closed, and a newer message replaces an older
 * pending one.
 */
using Audio;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Components
{
    public class HintViewAnimator : HintView
    {
        public Animator animator;
        public string hintOpenTriggerName;
        public string hintCloseTriggerNAme;
        public float TimeToOpenClose = 1f;

        private string _pendedMessage;

        [PublicAPI]
        public override void ShowHint(string message,EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            // Closes whatever hint is current, this one included; currentHint itself is not
            // reassigned here.
            if (currentHint != null)
                currentHint.CloseHint();

            ShowMessage(message, soundTag);
        }

        private void ShowMessage(string message, EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            if (soundTag != EAudioEventTag.Undefined)
            {
                M3AudioController.PlayEvent(soundTag);
            }

            // The sound plays right away even when the message is only queued.
            if (state == HintState.Closed)
            {
                textValue.text = message;
                StopAllCoroutines();
                StartCoroutine(StartHintGameCycle());
            }
            else
            {
                // An Opened hint is closed so the pending message can follow; during Opening or
                // Closing the message just waits.
                if (state == HintState.Opened)
                {
                    CloseHint();
                }

                _pendedMessage = message;
            }
        }

        public override void CloseHint()
        {
            StopAllCoroutines();
            // Coroutines can't start on an inactive object, so when inactive the close is skipped
            // and state keeps its value.
            if (gameObject.activeInHierarchy)
                StartCoroutine(CloseHintCoroutine());
        }

        /// <summary>
        /// Timeline with the defaults: 1 s opening, 1.2 s shown, 1 s closing, about 3.2 s in total.
        /// </summary>
        private IEnumerator StartHintGameCycle()
        {
            state = HintState.Opening;
            animator.SetTrigger(hintOpenTriggerName);
            yield return new WaitForSeconds(TimeToOpenClose);
            state = HintState.Opened;
            yield return new WaitForSeconds(defaultTimeToHide);
            StartCoroutine(CloseHintCoroutine());
        }

        private IEnumerator CloseHintCoroutine()
        {
            animator.SetTrigger(hintCloseTriggerNAme);
            state = HintState.Closing;
            yield return new WaitForSeconds(TimeToOpenClose);
            state = HintState.Closed;
            // The pending message is shown without its sound tag, since the tag is played only
            // when the message first arrives.
            if (_pendedMessage != null)
            {
                ShowMessage(_pendedMessage);
                _pendedMessage = null;
            }
        }
    }
}
