/*
 * Sets an integer parameter on the Animator when played. Convert replaces this component with an
 * AnimationOnAnimatorInt that carries the same animator, parameter name, value and duration.
 */
using System;
using AnimationSystem.AnimatorControlled;
using NorleTia;
using UI.UIActions;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Use AnimationOnAnimatorInt")]
    public class UIActionAnimatorInt : UiActionAnimator
    {
        [FormerlySerializedAs("paramName")]
        public string IntName;

        [FormerlySerializedAs("IntParameter")]
        public int IntValue;

        [InspectorButton]
        public void Convert()
        {
            this.GetOrAddComponent<AnimationOnAnimatorInt>()
                .Initialize(Animator, IntName, IntValue, Duration);
            // Removed immediately so that only the new component remains on the object after the
            // button press.
            DestroyImmediate(this);
        }

        protected override void PlayInternal()
        {
            Animator.SetInteger(IntName, IntValue);
        }
    }
}
