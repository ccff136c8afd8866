/*
 * Pops up a short text hint with a scale tween and closes it after a timeout or on the next press
 * release. The static currentHint keeps one hint active, and every show path closes the previous
 * one first. The state field gates reopening: SetUpAndShowHint runs only from Closed, and
 * CloseHint's tween callback returns the hint to Closed. Hints made from the prefab are destroyed
 * when they close; hints shown through the instance ShowHint are only deactivated, so they can be
 * shown again.
 */
using Audio;
using DG.Tweening;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace UI.Components
{
    public class HintView : MonoBehaviour
    {
        public UILabel textValue;
        public float defaultTimeToHide = 1.2f;
        public float defaultAnimationTime = 0.1f;
        protected static HintView currentHint;

        protected enum HintState
        {
            Undefined,
            Opening,
            Opened,
            Closing,
            Closed
        }

        protected HintState state;

        private bool _dontDestroyOnClose;

        public static void ShowHint(string message, Transform t, float time = 0f,
            EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            if (currentHint != null)
                currentHint.CloseHint();

            // Creates a fresh hint prefab under t on every call.
            var hint = PrefabsCreator.CreatePrefab<HintView>(PrefabsCreator.Prefabs.Hint, t, true, true);
            currentHint = hint;                
            hint.SetUpAndShowHint(message, time, soundTag);
        }

        [PublicAPI]
        public static void ShowHint(HintView hint, string message=null, float time = 0f,
           EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            // Reuses an existing hint; _dontDestroyOnClose keeps whatever value it had, so a hint
            // never shown through the instance method is destroyed when it closes.
            if (currentHint != null && currentHint != hint)
                currentHint.CloseHint();
            currentHint = hint;
            hint.gameObject.SetActive(true);
            hint.SetUpAndShowHint(message, time, soundTag);
        }

        [PublicAPI]
        public virtual void ShowHint(string message=null, EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            if (currentHint != null && currentHint != this)
                currentHint.CloseHint();
            currentHint = this;
            // Marks this hint as reusable, so its close tween deactivates it instead of destroying
            // it.
            _dontDestroyOnClose = true;            
            gameObject.SetActive(true);            
            SetUpAndShowHint(message, defaultTimeToHide, soundTag);
        }

        [PublicAPI]
        public static bool CloseCurrentHint()
        {
            if (currentHint == null)
                return false;
            currentHint.CloseHint();
            // currentHint is cleared right away even though the close tween is still running.
            currentHint = null;
            return true;
        }
        
        private void Awake()
        {
            // The handler is added in Awake and removed only in OnDestroy, so it stays attached
            // while the hint is inactive.
            UICamera.onPress += OnPressHint;
            state = HintState.Closed;
        }

        private void SetUpAndShowHint(string message = null, float time=0f, EAudioEventTag soundTag = EAudioEventTag.Undefined)
        {
            // A show request during Opening, Opened or Closing is ignored, while the callers still
            // make this hint currentHint.
            if (state!=HintState.Closed)
                return;
            state = HintState.Opening;
            if (message != null && textValue != null)
                textValue.text = message;           

            if (soundTag != EAudioEventTag.Undefined)
            {
                M3AudioController.PlayEvent(soundTag);
            }

            transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            transform.DOScale(1f, defaultAnimationTime).OnComplete(() =>
            {
                state = HintState.Opened;
            });
            // With time 0 the default of 1.2 s applies; the wait subtracts the animation time (1.2
            // − 0.1 = 1.1 s), so the close tween ends about 1.2 s after the show.
            StartCoroutine(WaitAndDestroyHint(time <= 0f ? defaultTimeToHide : time));
        }

        private IEnumerator WaitAndDestroyHint(float timeOut)
        {
            yield return new WaitForSeconds(timeOut - defaultAnimationTime);
            CloseHint();
        }

        private void OnDisable()
        {            
            CloseHint();
        }

        private void OnDestroy()
        {
            UICamera.onPress -= OnPressHint;
        }

        private void OnPressHint(GameObject go, bool press)
        {
            // Closes only on release and only once the open tween has finished; a release during
            // Opening is ignored.
            if (!press && state == HintState.Opened)
            {
                CloseHint();                
            }
        }

        public virtual void CloseHint()
        {
            state = HintState.Closing;
            // Cancels the pending timed close so it can't start a second close tween.
            StopAllCoroutines();
            transform.DOScale(0.1f, defaultAnimationTime).OnComplete(() =>
            {
                if (!_dontDestroyOnClose)
                    Destroy(gameObject);
                else
                {
                    gameObject.SetActive(false);
                }
                state = HintState.Closed;
            });
        }
    }
}
