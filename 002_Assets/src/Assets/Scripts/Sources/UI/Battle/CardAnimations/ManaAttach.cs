/*
 * Flies a mana effect along a cubic Bezier curve from a source transform to a target transform.
 * ManaAddEffect holds the tuning values and toggles the Blast, Fly and AfterGlow objects.
 * ManaMovementAnimation reads those values when it plays and tweens Fly over Duration with Ease.
 * It then shows the after-glow for AfterGlowTime, calls Reset, and puts Fly back at the source's
 * position and rotation.
 */
using System;
using System.Collections;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.CardAnimations.Math;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class ManaAddEffect : MonoBehaviour
    {
        public Vector3 InitialDirection;
        public float Duration = 0.5f;
        public Ease Ease = Ease.InCirc;
        public GameObject Blast;
        public GameObject Fly;

        public float AfterGlowTime = 0.2f;
        public GameObject AfterGlow;
        /// <summary>
        /// Fraction of the way from source to target where the second guide point sits; with source
        /// (0,0,0), target (10,0,0) and 0.7 it is (7,0,0).
        /// </summary>
        public float TargetGuidePositionCoeff = 0.7f;

        /// <summary>
        /// Hides all three objects; the animation calls this as cleanup after each flight.
        /// </summary>
        public void Reset()
        {
            Blast.SetActive(false);
            Fly.SetActive(false);
            AfterGlow.SetActive(false);
        }

        public Transform GetMovable()
        {
            return Fly.transform;
        }

        public void ShowBlastAndFly()
        {
            Blast.SetActive(true);
            Fly.SetActive(true);
        }

        public void HideFlyAndShowAfterGlow()
        {
            AfterGlow.SetActive(true);
        }
    }

    public class ManaMovementAnimation : M3.Animations.Animation
    {
        private readonly Transform _targetTransform;
        private readonly Transform _sourceTransform;
        private readonly ManaAddEffect _effect;

        public ManaMovementAnimation([NotNull] ManaAddEffect effect, Transform targetTransform, Transform sourceTransform)
            : base(effect)
        {
            if (effect == null)
            {
                throw new ArgumentNullException("effect");
            }
            _effect = effect;
            _targetTransform = targetTransform;
            _sourceTransform = sourceTransform;
        }

        protected override IEnumerator PlayCorotine()
        {
            var movable = _effect.GetMovable();
            var initialPosition = _sourceTransform.position;
            var initialRotation = _sourceTransform.rotation;
            var target = _targetTransform.position;

            // The first guide point is the start offset by InitialDirection, so the path leaves
            // the source heading that way.
            var initialGuide = initialPosition + _effect.InitialDirection;
            var targetGuide = Vector3.Lerp(initialPosition, target, _effect.TargetGuidePositionCoeff);
            var spline = new BezierSegment(initialPosition, initialGuide, targetGuide, target);

            float t = 0f;

            // Stores the progress in t so DOTween's getter reads the current value; x runs from 0
            // at the source to 1 at the target.
            Action<float> setPos = x =>
            {
                var position = spline.GetPoint(x);
                movable.position = position;
                t = x;
            };

            movable.position = spline.GetPoint(0);

            _effect.ShowBlastAndFly();
            yield return DOTween.To(() => t, x => setPos(x), 1, _effect.Duration).SetEase(_effect.Ease).WaitForCompletion();
            _effect.HideFlyAndShowAfterGlow();
            yield return new WaitForSeconds(_effect.AfterGlowTime);

            _effect.Reset();
            // Fly returns to the source so the next flight starts from the same place.
            movable.position = initialPosition;
            movable.rotation = initialRotation;

            CompleteAction();
        }
    }
}
