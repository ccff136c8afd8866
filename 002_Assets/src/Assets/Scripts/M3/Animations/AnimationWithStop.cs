/*
 * Animation base that can end early: Stop calls the inherited CompleteAction, and OnComplete
 * restores the initial state after the base completion handling.
 */
using UnityEngine;

namespace M3.Animations
{
    public abstract class AnimationWithStop : Animation, IAnimationWithStop, IAnimation
    {
        protected AnimationWithStop(MonoBehaviour parent)
            : base(parent)
        {
        }

        public virtual void Stop()
        {
            CompleteAction();
        }

        protected override void OnComplete()
        {
            base.OnComplete();
            SetInitialState();
        }
    }
}
