/*
 * Turns a provider of a yield instruction or enumerator into an animation whose coroutine yields
 * the provided value and then calls CompleteAction. The provider is invoked only when the
 * coroutine runs, not at construction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace M3.Animations
{
    public sealed class EmptyAnimationWithCoroutine<TYieldInstructionOrEnumerator> : Animation
    {
        private readonly Func<TYieldInstructionOrEnumerator> _coroutineProvider;

        public EmptyAnimationWithCoroutine(Func<TYieldInstructionOrEnumerator> coroutineProvider, MonoBehaviour owner)
            : base(owner)
        {
            if (coroutineProvider == null)
                throw new ArgumentNullException("coroutineProvider");
            _coroutineProvider = coroutineProvider;
        }

        protected override IEnumerator PlayCorotine()
        {
            yield return _coroutineProvider();
            CompleteAction();
        }
    }
}
