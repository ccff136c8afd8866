/*
 * Fluent builders that append steps to a composite of animations: callbacks, coroutines, nested
 * serial or parallel groups, timed waits and condition waits. Most methods return the same
 * composite so that calls chain. AppendSerial and AppendParallel return the new child instead, so
 * later calls nest inside it. The waits are small IAnimation classes that only record state in
 * Play and are judged finished when inProgress is polled.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace M3.Animations
{
    public static class ExtensionOfICompositeOfAnimations
    {
        public static ICompositeOfAnimations AppendAction(
            [NotNull] this ICompositeOfAnimations context,
            [NotNull] Action action)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (action == null)
                throw new ArgumentNullException("action");
            context.AddAnimation(new EmptyAnimationWithAction(action));
            return context;
        }

        public static ICompositeOfAnimations AppendAction<T>(
            [NotNull] this ICompositeOfAnimations context,
            [NotNull] MonoBehaviour owner,
            [NotNull] Func<T> coroutineProvider)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (owner == null)
                throw new ArgumentNullException("owner");
            if (coroutineProvider == null)
                throw new ArgumentNullException("coroutineProvider");
            context.AddAnimation(new EmptyAnimationWithCoroutine<T>(coroutineProvider, owner));
            return context;
        }

        /// <summary>
        /// For example, context.AppendSerial().AppendAction(a).AppendAction(b) places a and b
        /// inside the child, and the child runs as a single step of context.
        /// </summary>
        public static ICompositeOfAnimations AppendSerial([NotNull] this ICompositeOfAnimations context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var action = new AnimationsPlayedOneByOne();
            context.AddAnimation(action);
            return action;
        }

        public static ICompositeOfAnimations AppendParallel([NotNull] this ICompositeOfAnimations context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var action = new AnimationsPlayedParallel();
            context.AddAnimation(action);
            return action;
        }

        /// <summary>
        /// This overload waits in a coroutine on owner, while the overload without owner uses the
        /// Time.time-based WaitForSecondsAction.
        /// </summary>
        [Obsolete("Use AppendWaitForSeconds witout owner")]
        public static ICompositeOfAnimations AppendWaitForSeconds([NotNull] this ICompositeOfAnimations context, [NotNull] MonoBehaviour owner, float seconds)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (owner == null)
                throw new ArgumentNullException("owner");
            return context.AppendAction(owner, () => WaitForSecondsRoutine(seconds));
        }

        public static ICompositeOfAnimations AppendWaitForSeconds([NotNull] this ICompositeOfAnimations context,
            float seconds)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            context.AddAnimation(new WaitForSecondsAction(seconds));
            return context;
        }

        public static ICompositeOfAnimations AppendWaitWhile(
            [NotNull] this ICompositeOfAnimations context,
            [NotNull] Func<bool> whileCondition,
            float secondsTimeout)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (whileCondition == null)
                throw new ArgumentNullException("whileCondition");
            context.AddAnimation(new WaitWhileWithTimeout(whileCondition, secondsTimeout));
            return context;
        }

        /// <summary>
        /// Builds the same coroutine-based wait as the obsolete overload, taking the owner from the
        /// context.
        /// </summary>
        public static ICompositeOfAnimations AppendWaitForSeconds([NotNull] this IAnimationsQueueWithOwner context,
            float seconds)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            return context.AppendAction(context.owner, () => WaitForSecondsRoutine(seconds));
        }

        /// <summary>
        /// With no timeout, the step stays in progress for as long as the condition keeps returning
        /// true.
        /// </summary>
        public static ICompositeOfAnimations AppendWaitWhile(
            [NotNull] this ICompositeOfAnimations context,
            [NotNull] Func<bool> whileCondition)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (whileCondition == null)
                throw new ArgumentNullException("whileCondition");
            context.AddAnimation(new WaitWhile(whileCondition));
            return context;
        }

        private static IEnumerator WaitForSecondsRoutine(float seconds)
        {
            yield return new WaitForSeconds(seconds);
        }

        /// <summary>
        /// Measures the wait against Time.time instead of a coroutine. For example, Play at 10.0
        /// with 0.5 seconds stays in progress until Time.time reaches 10.5, because the comparison
        /// is strict.
        /// </summary>
        private class WaitForSecondsAction : IAnimation
        {
            private readonly float _seconds;
            private float? _whenEnds;

            public WaitForSecondsAction(float seconds)
            {
                _seconds = seconds;
            }

            public void Play()
            {
                var whenEnds = _whenEnds;
                // A second Play throws, so an instance cannot be reused; the WaitWhileWithTimeout
                // that owns one inherits this rule.
                if (whenEnds.HasValue)
                    throw new InvalidOperationException("Already played.");
                _whenEnds = Time.time + _seconds;
            }

            public bool inProgress
            {
                get
                {
                    var whenEnds = _whenEnds;
                    // Before Play it reports finished, so a composite that polls it before playing
                    // does not block on it.
                    if (!whenEnds.HasValue)
                        return false;
                    return _whenEnds.Value > Time.time;
                }
            }
        }

        private class WaitWhileWithTimeout : IAnimation
        {
            [NotNull] private readonly WaitForSecondsAction _timeout;
            [NotNull] private readonly Func<bool> _whileCondition;
            private bool _isPlayed;

            public WaitWhileWithTimeout([NotNull] Func<bool> whileCondition, float timeoutSeconds)
            {
                _whileCondition = whileCondition;
                _timeout = new WaitForSecondsAction(timeoutSeconds);
            }

            public void Play()
            {
                _timeout.Play();
                _isPlayed = true;
            }

            public bool inProgress
            {
                get
                {
                    // Waiting continues only while both hold. With a 2-second timeout and a
                    // condition that stays true, it ends at 2 seconds; if the condition turns
                    // false at 0.5 seconds, it ends then.
                    if (!_isPlayed) return false;
                    else return _whileCondition() && _timeout.inProgress;
                }
            }
        }

        /// <summary>
        /// Play does nothing, so the condition alone drives the wait, and it is called on every
        /// read of inProgress, even before Play.
        /// </summary>
        private class WaitWhile : IAnimation
        {
            private readonly Func<bool> _whileCondition;

            public WaitWhile([NotNull] Func<bool> whileCondition)
            {
                if (whileCondition == null)
                    throw new ArgumentNullException("whileCondition");
                _whileCondition = whileCondition;
            }

            public void Play()
            {
            }

            public bool inProgress => _whileCondition();
        }
    }
}
