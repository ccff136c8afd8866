/*
 * Fires a trigger on the Animator when played. Convert replaces this component with an
 * AnimationOnAnimatorTrigger that carries the same animator, trigger name and duration.
 */
using System;
using AnimationSystem.AnimatorControlled;
using NorleTia;
using UI.UIActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Use AnimationOnAnimatorTrigger")]
    public class UiActionAnimatorTrigger : UiActionAnimator
    {
        [FormerlySerializedAs("paramName")]
        public string TriggerName;

        [InspectorButton]
        public void Convert()
        {
            this.GetOrAddComponent<AnimationOnAnimatorTrigger>().Initialize(Animator, TriggerName, Duration);
            // Removed immediately so the editor button leaves only the replacement.
            DestroyImmediate(this);
        }

        protected override void PlayInternal()
        {
            Animator.SetTrigger(TriggerName);
        }
    }
}
