/*
 * Builds the animation for an opponent's move along a finger path. It highlights the moving
 * element, queues one swap coroutine per step, resets the element and adds a closing pause. Each
 * swap updates the field data at once, waits a random thinking delay when the direction changes,
 * then tweens both elements with a random duration. Two time banks made per call, shared by every
 * swap of that move, cap the totals. Thinking delays are drawn from the thinking bank and also
 * taken from the overall turn bank. Swap durations are drawn from the overall bank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace M3.Components
{
    public class Match3FieldAnimationsOpponentSimple : MonoBehaviour
    {
        public Match3FieldAnimation FieldAnimation;

        [Space(5)] public Ease OpponentSwapEase = Ease.Linear;
        [Range(0, 1)] public float OpponentSwapMaxTime = 0.3f;

        [Space(5)] [Range(0, 1)] public float OpponentSwapMinTime = 0.2f;
        [Range(0, 1)] public float OpponentSwapOutOfTimeBank = 0.1f;

        [Range(0, 2)] public float ThinkingMaxTime = 0.4f;
        [Range(0, 2)] public float ThinkingMinTime = 0.1f;
        [Space(5)] public float ThinkingTimeBank = 3;

        [Space(10)] public float OverallTurnTimeBank = 7;

        [Space(10)] public float PauseAfterAllSwaps = 0.4f;


        [NotNull]
        public Match3Field Field
        {
            get { return FieldAnimation.Field; }
        }

        public IAnimation CreateMoveAnimationForOpponent(PointsPath fingerPath)
        {
            Move move = new Move(fingerPath);
            AnimationsPlayedOneByOne allSwapsInMove = new AnimationsPlayedOneByOne();
            // The element at the path's current point is the one highlighted for the whole move.
            Element activeElement = Field.GetElement(fingerPath.currentPoint);
            if (activeElement == null)
            {
                throw new InvalidOperationException("activeElement");
            }

            SwapAnimationTimes thinkTimes = new SwapAnimationTimes(ThinkingTimeBank, ThinkingMinTime, ThinkingMaxTime);

            SwapAnimationTimes swapTimes = new SwapAnimationTimes(OverallTurnTimeBank, OpponentSwapMinTime,
                OpponentSwapMaxTime, OpponentSwapOutOfTimeBank);

            allSwapsInMove.AddAnimation(activeElement.SetActive());

            // Each step is queued as a deferred action, so the banks are used up as the swaps
            // actually play.
            move.ApplyToEx((a, b, dirChange) =>
            {
                allSwapsInMove.AppendAction(this, () => SwapAmimation(a, b, dirChange, OpponentSwapEase, thinkTimes, swapTimes));
            });

            allSwapsInMove.AddAnimation(activeElement.SetToInitialState());

            allSwapsInMove.AppendWaitForSeconds(PauseAfterAllSwaps);

            return allSwapsInMove;
        }

        /// <summary>
        /// Swaps the field data before animating, so later steps see the new layout. It waits on
        /// the first element's tween, or the second's if the first is missing.
        /// </summary>
        private IEnumerator SwapAmimation(Point from, Point to, Direction changeDirectionTo, Ease swapEase, SwapAnimationTimes thinkTimes, SwapAnimationTimes swapTimes)
        {
            Element aElement = Field.GetElement(@from);
            Element bElement = Field.GetElement(to);

            Field.SwapElementsWitoutPositionSet(@from, to);

            Audio.M3AudioController.PlayEvent(Audio.EAudioEventTag.GemChangeWithAnother);

            if (changeDirectionTo != Direction.None)
            {
                // Thinking time shrinks the overall bank, leaving less for the following swaps.
                float thinkTime = thinkTimes.GetTime();
                swapTimes.EatTimeBank(thinkTime);
                yield return new WaitForSeconds(thinkTime);
            }

            Tween aTween = null;
            Tween bTween = null;

            var swapDuration = swapTimes.GetTime();

            if (aElement != null)
            {
                aTween = aElement.transform.DOLocalMove(Field.CalcLocalPosition(to), swapDuration).SetEase(swapEase);
            }
            if (bElement != null)
            {
                bTween = bElement.transform.DOLocalMove(Field.CalcLocalPosition(@from), swapDuration).SetEase(swapEase);
            }
            var tweenForWait = aTween ?? bTween;
            if (tweenForWait != null)
            {
                yield return tweenForWait.WaitForCompletion();
            }
        }

        /// <summary>
        /// GetTime draws a random duration, caps it by the remaining bank, subtracts it, then
        /// raises it to the floor. With range 0.2–0.3, floor 0.1 and bank 0.25, a draw of 0.28
        /// returns 0.25 and empties the bank. After that every call returns 0.1, or 0 for the
        /// thinking bank, which has no floor.
        /// </summary>
        private class SwapAnimationTimes
        {
            private readonly float _maxStepTime;
            private readonly float _minimumTime;
            private readonly float _minStepTime;
            private float _timeBank;

            public SwapAnimationTimes(float timeBank, float minTime, float maxTime, float minimumStepTime = 0)
            {
                _timeBank = timeBank;
                _minStepTime = minTime;
                _maxStepTime = maxTime;
                _minimumTime = minimumStepTime;
            }

            public float GetTime()
            {
                float swapDuration = Random.Range(_minStepTime, _maxStepTime);
                swapDuration = Mathf.Min(swapDuration, _timeBank);
                _timeBank -= swapDuration;
                swapDuration = Mathf.Max(_minimumTime, swapDuration);
                return swapDuration;
            }

            /// <summary>
            /// Clamps at zero so the next GetTime never caps by a negative bank.
            /// </summary>
            public void EatTimeBank(float time)
            {
                _timeBank -= time;
                if (_timeBank < 0) _timeBank = 0;
            }
        }
    }
}
