/*
 * Component that owns a sequential queue and drives it from Update: reading inProgress advances
 * the queue, and when the queue is idle Play is called, which fires completion at once if nothing
 * is queued.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;

namespace M3.Components
{
    public class AnimationPlayer : MonoBehaviour, ICompositeOfAnimations
    {
        private readonly AnimationsPlayedOneByOne _queue = new AnimationsPlayedOneByOne();

        public AnimationPlayer()
        {
        }

        public T AddAnimation<T>(T anim) where T : class, IAnimation
        {
            return _queue.AddAnimation(anim);
        }


        public void AppendAction(Func<IEnumerator> coroutine)
        {
            this.AppendAction(this, coroutine);
        }

        public bool isRunning => _queue.inProgress;

        [UsedImplicitly]
        private void Update()
        {
            if (_queue.inProgress)
                return;
            // Animations added while the queue is idle start on the next Update.
            _queue.Play();
        }
    }
}
