/*
 * Plays queued animations one after another, advancing only when polled. Play starts the head of
 * the queue and moves past any that finish at once. Each later read of inProgress dequeues the
 * head once it has finished and starts the next. When the queue empties, OnComplete fires and the
 * composite returns to not started, so animations added afterwards wait for another Play.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace M3.Animations
{
    public sealed class AnimationsPlayedOneByOne : IAnimation, ICompositeOfAnimations
    {
        private readonly Queue<IAnimation> _queue = new Queue<IAnimation>();
        private bool _isStarted;

        public AnimationsPlayedOneByOne([NotNull] IEnumerable<IAnimation> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            list.ForEach(_queue.Enqueue);
        }

        public AnimationsPlayedOneByOne()
        {
        }

        public void Play()
        {
            _isStarted = true;
            StartPlay();
        }

        public bool inProgress
        {
            get
            {
                if (!_isStarted)
                    return false;
                // Progress happens only here, so a started sequence stalls unless something keeps
                // reading inProgress, for example once per frame.
                UpdateCurrent();
                return _queue.Count != 0;
            }
        }

        public T AddAnimation<T>(T action) where T : class, IAnimation
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _queue.Enqueue(action);
            return action;
        }

        public void Clear()
        {
            _isStarted = false;
            _queue.Clear();
        }

        public event Action OnComplete;

        private void UpdateCurrent()
        {
            if (_queue.Count == 0)
                return;
            var peek = _queue.Peek();
            if (peek.inProgress)
                return;
            _queue.Dequeue();
            StartPlay();
        }

        private void StartPlay()
        {
            if (_queue.Count == 0)
            {
                _isStarted = false;
                OnComplete.Fire();
            }
            else
            {
                do
                {
                    var peek = _queue.Peek();
                    peek.Play();
                    // An animation that is not in progress right after Play counts as finished and
                    // is removed, so a run of instant actions all complete within one call.
                    if (!peek.inProgress)
                        _queue.Dequeue();
                    else
                        break;
                } while (_queue.Count != 0);

                if (_queue.Count != 0)
                    return;
                _isStarted = false;
                OnComplete.Fire();
            }
        }
    }
}
