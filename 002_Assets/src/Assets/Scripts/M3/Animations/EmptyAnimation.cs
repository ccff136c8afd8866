/*
 * Animations with no visuals of their own: one does nothing, one runs a callback synchronously
 * inside Play, and one runs a callback after waiting in a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace M3.Animations
{
    public class EmptyAnimation : IAnimation
    {
        public void Play()
        {
        }

        public bool inProgress => false;
    }

    public class EmptyAnimationWithAction : IAnimation
    {
        private Action _processAction;

        public EmptyAnimationWithAction(Action processAction)
        {
            if (processAction == null)
                throw new ArgumentNullException("processAction");
            _processAction = processAction;
        }

        public void Play()
        {
            if (_processAction == null)
                throw new InvalidOperationException("Already played.");
            // The callback is cleared before it is invoked, so any second Play throws, even one
            // made from inside the callback.
            var action = _processAction;
            _processAction = null;
            action();
        }

        /// <summary>
        /// It reports finished right after Play, so a sequential composite moves on to its next
        /// step within the same call.
        /// </summary>
        public bool inProgress => false;
    }

    public class EmptyAnimationWithActionAndDelay : Animation
    {
        private readonly Action _action;
        private readonly float _delay;

        public EmptyAnimationWithActionAndDelay(Action action, float delaySecondsBeforeAct, MonoBehaviour component)
            : base(component)
        {
            _action = action;
            _delay = delaySecondsBeforeAct;
        }

        protected override IEnumerator PlayCorotine()
        {
            yield return new WaitForSeconds(_delay);
            CompleteAction();
            _action.Fire();
        }
    }
}
