/*
 * Sets a bool parameter on the Animator when played. Convert replaces this component with an
 * AnimationOnAnimatorBool that carries the same animator, parameter name, value and duration.
 */
using System;
using AnimationSystem;
using AnimationSystem.AnimatorControlled;
using NorleTia;
using UI.UIActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete]
    public class UiActionAnimatorBool : UiActionAnimator
    {
        [FormerlySerializedAs("paramName")]
        public string BoolName;
        public bool BoolValue = true;

        [InspectorButton]
        public void Convert()
        {
            this.GetOrAddComponent<AnimationOnAnimatorBool>()
                .Initialize(Animator, BoolName, BoolValue, Duration);
            // DestroyImmediate removes this component at once, so the editor button leaves only
            // the replacement.
            DestroyImmediate(this);
        }

        protected override void PlayInternal()
        {
            Animator.SetBool(BoolName, BoolValue);
        }
    }
}
