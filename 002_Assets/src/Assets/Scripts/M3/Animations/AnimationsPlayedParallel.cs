/*
 * Starts every held animation at once and reports progress until all have finished. The inProgress
 * getter does the bookkeeping: it drops finished animations from the list, and once none remain it
 * clears the started flag and fires OnComplete. Completion is therefore noticed only when
 * something polls it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace M3.Animations
{
    public sealed class AnimationsPlayedParallel : IAnimation, ICompositeOfAnimations
    {
        private readonly IList<IAnimation> _actions;
        private bool _isStarted;

        public AnimationsPlayedParallel([NotNull] IEnumerable<IAnimation> actions)
        {
            if (actions == null)
                throw new ArgumentNullException("actions");
            _actions = new List<IAnimation>(actions);
        }

        public AnimationsPlayedParallel()
        {
            _actions = new List<IAnimation>();
        }

        public void Play()
        {
            _isStarted = true;
            _actions.ForEach(x => x.Play());
        }

        public bool inProgress
        {
            get
            {
                if (!_isStarted)
                    return false;
                var flag = false;
                // The loop walks backwards so RemoveAt never shifts entries still to be checked.
                // For example, with three animations where the last has finished, index 2 is
                // removed first and indices 0 and 1 stay valid.
                for (var index = _actions.Count - 1; index >= 0; --index)
                {
                    var action = _actions[index];
                    if (action.inProgress)
                        flag = true;
                    else
                        _actions.RemoveAt(index);
                }

                if (flag)
                    return true;
                _isStarted = false;
                OnComplete.Fire();
                return false;
            }
        }

        public T AddAnimation<T>(T action) where T : class, IAnimation
        {
            if (action == null)
                throw new ArgumentNullException("action");
            _actions.Add(action);
            return action;
        }

        public event Action OnComplete;
    }
}
