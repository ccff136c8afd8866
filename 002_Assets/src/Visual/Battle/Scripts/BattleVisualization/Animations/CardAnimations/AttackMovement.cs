/*
 * Plays a card's attack lunge as a coroutine: the movable transform travels along a Bezier path
 * from its current position to the target point and back. At the far end of the path it starts the
 * kick effect and kick target animations without waiting for them. It then returns and restores
 * the starting position and rotation, and only then waits for both kick animations before
 * completing. GetBezierSegment chooses one of the static paths for each move from the board
 * positions of attacker and target.
 */
namespace UI.Battle.CardAnimations
{
    using System;
    using System.Collections;
    using DG.Tweening;
    using JetBrains.Annotations;
    using M3;
    using M3.Animations;
    using Math;
    using UnityEngine;

    public class AttackMovement : M3.Animations.Animation
    {
        private readonly AttackMovementInfo _attackMovementInfo;
        private readonly Transform _movable;
        private readonly BezierSegment _pathBezierSegment;
        private readonly Transform _targetPoint;
        private readonly Transform _animationParent;

        /// <summary>
        /// Four shared path shapes, each starting at the origin and ending straight ahead at the
        /// same point; the front pair weave in mirrored S-curves, and the side pair bow to opposite
        /// sides.
        /// </summary>
        public static readonly BezierSegment Front1 =
            new BezierSegment(
                new Vector3(0, 0, 0),
                new Vector3(-10, 10, 0),
                new Vector3(10, 30, 0),
                new Vector3(0, 40, 0)
            ).Normalize();

        public static readonly BezierSegment Front2 =
            new BezierSegment(
                new Vector3(0, 0, 0),
                new Vector3(10, 10, 0),
                new Vector3(-10, 30, 0),
                new Vector3(0, 40, 0)
            ).Normalize();

        public static readonly BezierSegment SideLeft =
            new BezierSegment(
                new Vector3(0, 0, 0),
                new Vector3(0, 10, 0),
                new Vector3(20, 38, 0),
                new Vector3(0, 40, 0)
            ).Normalize();

        public static readonly BezierSegment SideRight =
            new BezierSegment(
                new Vector3(0, 0, 0),
                new Vector3(0, 10, 0),
                new Vector3(-20, 38, 0),
                new Vector3(0, 40, 0)
            ).Normalize();

        public AttackMovement(
            [NotNull] MonoBehaviour owner,
            [NotNull] Transform movable,
            [NotNull] AttackMovementInfo attackMovementInfo,
            [NotNull] BezierSegment pathBezierSegment,
            Transform targetPoint,
            [NotNull] Transform animationParent) : base(owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (movable == null)
            {
                throw new ArgumentNullException("movable");
            }

            if (attackMovementInfo == null)
            {
                throw new ArgumentNullException("attackMovementInfo");
            }

            if (pathBezierSegment == null)
            {
                throw new ArgumentNullException("pathBezierSegment");
            }

            if (pathBezierSegment == null)
            {
                throw new ArgumentNullException("animationParent");
            }

            _movable = movable;
            _attackMovementInfo = attackMovementInfo;
            _pathBezierSegment = pathBezierSegment;
            _animationParent = animationParent;
            _targetPoint = targetPoint;
        }

        /// <summary>
        /// Equal y picks one of the two front paths at random, fifty-fifty; a smaller source y
        /// picks SideLeft and a larger one SideRight, so a move from y 1 to y 3 gives SideLeft.
        /// </summary>
        public static BezierSegment GetBezierSegment(Point @from, Point to)
        {
            if (@from.y == to.y)
            {
                return UnityEngine.Random.value < 0.5f ? Front1 : Front2;
            }
            else if (@from.y < to.y)
                return SideLeft;
            else
                return SideRight;

        }

        /// <summary>
        /// Both kick animations are consumed by one play: the coroutine copies and clears them, so
        /// a second play moves the card without firing them again.
        /// </summary>
        public IAnimation kickTargetAnimation { get; set; }
        public IAnimation kickEffectAnimation { get; set; }
        public UnitCardVisual card { get; set; }

        protected override IEnumerator PlayCorotine()
        {
            var initialPosition = _movable.position;
            var initialRotation = _movable.rotation;
            var to = _targetPoint.position;

            // The normalized path is mapped between positions read at play time, not at
            // construction, so the card moves from wherever it stands when playback starts.
            var spline = _pathBezierSegment.MakeMoveFromNormalized(initialPosition, to);

            // value carries the tween parameter across both tweens: the return tween starts from
            // where the forward tween left it and runs from 1 back to 0 along the same spline.
            var value = 0f;
            Action<float> setPos = t =>
            {
                var currPos = spline.GetPoint(t);
                _movable.position = currPos;
                value = t;
            };

            if (card != null)
            {
                // Paired with ResetOrder after the return tween; both are skipped when card is
                // null.
                card.OrderToFront(_animationParent);
            }

            yield return DOTween.To(() => value, x => setPos(x), 1f, _attackMovementInfo.FightingTime)
                .SetEase(_attackMovementInfo.EasingIn)
                .WaitForCompletion();

            var kickEffect = kickEffectAnimation;
            kickEffectAnimation = null;
            if (kickEffect != null)
            {
                kickEffect.Play();
            }

            var kickTarget = kickTargetAnimation;
            kickTargetAnimation = null;
            if (kickTarget != null)
            {
                kickTarget.Play();
            }

            yield return DOTween.To(() => value, x => setPos(x), 0f, _attackMovementInfo.RollbackTime)
                .SetEase(_attackMovementInfo.EasingOut)
                .WaitForCompletion();

            if (card != null)
            {
                card.ResetOrder();
            }

            // Make sure all values returned
            _movable.position = initialPosition;
            _movable.rotation = initialRotation;

            // The wait happens after the card is back in place, so long kick animations never hold
            // up the lunge itself.
            if (kickTarget != null)
            {
                yield return kickTarget.WaitForCompletion();
            }

            if (kickEffect != null)
            {
                yield return kickEffect.WaitForCompletion();
            }

            CompleteAction();
        }
    }
}
