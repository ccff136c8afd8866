/*
 * Shoots a fireball from the spell source to the first target and explodes it there. Building the
 * animation turns the fireball toward the target at once, while positions and visibility are set
 * only when the sequence plays. The fireball moves by DOTween over _duration, then hides, the
 * fireball sound plays and the explosion shows. A detached coroutine hides the explosion after
 * _explosion seconds, so the returned sequence does not wait for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnimationSystem;
using Audio;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class SpellAnimationFireballToFirstTarget : SpellAnimationAbstract
    {
        [SerializeField]
        protected float _duration;

        [SerializeField]
        protected float _explosion;

        [SerializeField]
        protected Ease _fireballMovementEase = Ease.Linear;

        [SerializeField]
        protected GameObject _fireballObject;

        [SerializeField]
        protected GameObject _explosionObject;

        protected override IAnimation BuildAnimation(Transform source, List<UIBoardItem> targets, IAnimationParameters parameters)
        {
            // An empty target list returns null, so SpellEffectsController goes on to its next
            // animation.
            var target = targets.FirstOrDefault();
            if (target == null)
            {
                return null;
            }

            return BuildAnimation(source.position, target.view.transform.position);
        }

        protected override void OnLoad()
        {
            _fireballObject.SetActive(false);
            _explosionObject.SetActive(false);
            base.OnLoad();
        }

        private IAnimation BuildAnimation(Vector3 from, Vector3 to)
        {
            var postPlaySequence = new AnimationsPlayedOneByOne();
            var direction = to - @from;

            // A direction shorter than about 0.003 units keeps the previous rotation; direction
            // (1,1) gives 45 degrees and (0,1) gives 90.
            if (System.Math.Abs(direction.sqrMagnitude) >= 1e-05f)
            {
                var angleToRotate = 0f;
                angleToRotate = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                _fireballObject.transform.SetRotation2D(angleToRotate);
            }

            postPlaySequence.AppendWaitForSeconds(_explosion);
            postPlaySequence.AppendAction(() => _explosionObject.SetActive(false));

            var mainSequence = new AnimationsPlayedOneByOne();
            mainSequence.AppendAction(() => _fireballObject.transform.position = @from);
            mainSequence.AppendAction(() => _explosionObject.transform.position = to);
            mainSequence.AppendAction(() => _fireballObject.SetActive(true));
            mainSequence.AppendAction(this, () => _fireballObject.transform.DOMove(to, _duration).SetEase(_fireballMovementEase).WaitForCompletion());
            mainSequence.AppendAction(() => _fireballObject.SetActive(false));
            mainSequence.AppendAction(() => M3AudioController.PlayEvent(EAudioEventTag.BattleFireball));
            mainSequence.AppendAction(() => _explosionObject.SetActive(true));
            mainSequence.AppendAction(() => StartCoroutine(postPlaySequence.PlayAndWaitForCompletion()));

            return mainSequence;
        }

        [InspectorButton]
        protected void TestPlay()
        {
            var firstPosition = transform.position;
            // Test flight from world point (-1,0,0) to this object's own position.
            var animation = BuildAnimation(Vector3.left, firstPosition);
            StartCoroutine(animation.PlayAndWaitForCompletion());
        }
    }
}
