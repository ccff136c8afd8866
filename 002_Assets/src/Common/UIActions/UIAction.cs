/*
 * Base for a one-shot UI effect. BuildAnimation returns an AnimationsPlayedOneByOne that calls the
 * subclass's PlayInternal, then plays the configured audio event. When waitForEndOfAnimation is
 * true it also appends a wait of Duration seconds. PlayInternal is skipped while the GameObject is
 * inactive in the hierarchy, and no sound plays for an Undefined tag.
 */
using System;
using Audio;
using NorleTia;
using M3.Animations;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.UIActions
{
    [Obsolete("Use AnimationBuilder instead")]
    public abstract class UIAction : MonoBehaviour
    {
        [FormerlySerializedAs("duration")]
        [SerializeField]
        protected float Duration;

        [FormerlySerializedAs("type")]
        public UIActionType Type;

        [SerializeField]
        protected EAudioEventTag _eventAudio;

        public IAnimation BuildAnimation(bool waitForEndOfAnimation = true)
        {
            var seq = new AnimationsPlayedOneByOne();
            seq.AppendAction(PlayInternalWithHierarchyCheck);
            seq.AppendAction(PlayActionSound);
            if (waitForEndOfAnimation)
            {
                seq.AppendWaitForSeconds(Duration);
            }

            return seq;
        }

        protected abstract void PlayInternal();

        private void PlayInternalWithHierarchyCheck()
        {
            if (gameObject.activeInHierarchy)
            {
                PlayInternal();
            }
        }

        private void PlayActionSound()
        {
            if (_eventAudio != EAudioEventTag.Undefined)
            {
                M3AudioController.PlayEvent(_eventAudio);
            }
        }

        /// <summary>
        /// Editor button that runs only the visual part, with the same hierarchy check but no sound
        /// and no wait.
        /// </summary>
        [InspectorButton]
        public void TestPlay()
        {
            PlayInternalWithHierarchyCheck();
        }
    }
}
