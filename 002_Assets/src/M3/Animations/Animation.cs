/*
 * Base class for coroutine-driven animations with a one-shot state machine: None, then Progress,
 * then Done. Play checks that the owner is active and starts a coroutine on it. That coroutine
 * calls OnBeforePlay and then forwards every value yielded by the subclass's PlayCorotine. A
 * subclass calls CompleteAction to finish, which stops the coroutine and calls OnComplete.
 */
using System;
using System.Collections;
using UnityEngine;

namespace M3.Animations
{
    public abstract class Animation : IAnimation
    {
        /// <summary>
        /// Because this is false, the owner checks run in Play rather than in the constructor.
        /// </summary>
        private static readonly bool CHECK_OBJ_STATE_IN_CTOR = false;

        private Coroutine _coroutine;
        private State _state;

        private enum State
        {
            None, Progress, Done
        }

        protected Animation(MonoBehaviour owner)
        {
            // A null owner is rejected regardless of the flag.
            if (owner == null)
                throw new ArgumentNullException("owner");

            if (CHECK_OBJ_STATE_IN_CTOR)
            {
                if (!owner.gameObject.activeInHierarchy)
                    throw new ArgumentException("Game object not activeInHierarchy: " + owner.gameObject.name);

                if (!owner.enabled)
                    throw new ArgumentException("MonoBehaviour not enabled.");

                if (!owner.isActiveAndEnabled)
                    throw new ArgumentException("MonoBehaviour not isActiveAndEnabled.");
            }

            this.owner = owner;
        }

        protected MonoBehaviour owner { get; private set; }
        public virtual bool inProgress { get { return _state == State.Progress; } }

        public void Play()
        {
            // Play is allowed only from None. SetInitialState returns the state to None, which
            // allows a subclass to play the animation again.
            if (_state != State.None)
                throw new InvalidOperationException("Already started");

            _state = State.Progress;

            if (!CHECK_OBJ_STATE_IN_CTOR)
            {
                if (!owner.gameObject.activeInHierarchy)
                    throw new ArgumentException("Game object not activeInHierarchy: " + owner.gameObject.name);

                if (!owner.enabled)
                    throw new ArgumentException("MonoBehaviour not enabled.");

                if (!owner.isActiveAndEnabled)
                    throw new ArgumentException("MonoBehaviour not isActiveAndEnabled.");
            }

            // Unity runs a coroutine synchronously up to its first yield. If the subclass
            // completes before yielding, _coroutine is still null inside CompleteAction, so no
            // stop is attempted.
            _coroutine = owner.StartCoroutine(PlayCorotineInternals());
        }

        protected virtual void SetInitialState()
        {
            _state = State.None;
        }

        protected virtual void OnComplete()
        {
        }

        protected void CompleteAction()
        {
            // Completion is valid only while in progress, so completing twice throws.
            if (_state != State.Progress)
                throw new InvalidOperationException("Inconsistent state of action to complete.");

            _state = State.Done;
            if (_coroutine != null)
            {
                owner.StopCoroutine(_coroutine);
                _coroutine = null;
            }
            
            OnComplete();
        }

        protected virtual void OnBeforePlay()
        {

        }

        private IEnumerator PlayCorotineInternals()
        {
            OnBeforePlay();

            var corotine = PlayCorotine();
            // Re-yields each value from the subclass enumerator, so Unity handles the subclass's
            // waits as this coroutine's own.
            while (corotine.MoveNext())
                yield return corotine.Current;
        }

        protected abstract IEnumerator PlayCorotine();

    }
}
