/*
 * Plays one effect object for a set time and ignores source and targets. It first plays an
 * optional audio event, then shows the object for _duration seconds. A separate coroutine hides it
 * after a further _postPlay seconds. OnLoad hides the object at start.
 */
using System.Collections.Generic;
using AnimationSystem;
using Audio;
using NorleTia;
using M3.Animations;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class SpellAnimationSimple : SpellAnimationAbstract
    {
        [SerializeField]
        protected float _duration;

        [SerializeField]
        protected float _postPlay;

        [SerializeField]
        protected GameObject _effectObject;

        [SerializeField]
        protected EAudioEventTag _audioEvent;

        protected override IAnimation BuildAnimation(Transform source, List<UIBoardItem> targets, IAnimationParameters parameters)
        {
            return BuildAnimation();
        }

        private IAnimation BuildAnimation()
        {
            // The hide step runs as its own coroutine on this component, so the returned sequence
            // ends after _duration and does not wait for the extra _postPlay time.
            var postPlaySequence = new AnimationsPlayedOneByOne();
            postPlaySequence.AppendWaitForSeconds(_postPlay);
            postPlaySequence.AppendAction(() => _effectObject.SetActive(false));

            var mainSequence = new AnimationsPlayedOneByOne();
            mainSequence.AppendAction(
                () =>
                 {
                     // The None tag means no sound is played.
                     if (_audioEvent != EAudioEventTag.None)
                     {
                         M3AudioController.PlayEvent(_audioEvent);
                     }
                 });
            mainSequence.AppendAction(() => _effectObject.SetActive(true));
            mainSequence.AppendWaitForSeconds(_duration);
            mainSequence.AppendAction(() => StartCoroutine(postPlaySequence.PlayAndWaitForCompletion()));

            return mainSequence;
        }

        /// <summary>
        /// Inspector-only trigger that plays the same sequence without any spell being cast.
        /// </summary>
        [InspectorButton]
        protected void TestPlay()
        {
            var animation = BuildAnimation();
            StartCoroutine(animation.PlayAndWaitForCompletion());
        }

        protected override void OnLoad()
        {
            base.OnLoad();

            if (_effectObject != null)
            {
                _effectObject.SetActive(false);
            }
        }
    }
}
