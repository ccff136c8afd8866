/*
 * Base for UI actions that drive a Unity Animator; each subclass sets one Animator parameter in
 * PlayInternal.
 */
using System;
using NorleTia;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Use AnimationOnAnimator instead")]
    public abstract class UiActionAnimator : UIAction
    {
        [FormerlySerializedAs("animator")]
        public Animator Animator;

        protected virtual void Start()
        {
            // Fails at Start, naming the GameObject, when no Animator is assigned.
            if (Animator == null)
                throw new InvalidOperationException(string.Format("Field Animator not set on '{0}'", gameObject.name));
        }
    }
}
