/*
 * Inspector buttons that play an AttackMovement of Movable toward TargetPoint along one of three
 * preset curves from AttackMovement. This component hosts the coroutine.
 */
using NorleTia;
using M3.Animations;
using UI.Battle.CardAnimations.Math;
using UnityEngine;

namespace UI.Battle.CardAnimations.Test {
    public class AttackMovementTest : MonoBehaviour
    {
        public AttackMovementInfo AttackMovementInfo;
        public Transform Movable;
        public Transform TargetPoint;
        public Transform AnimationPanel;
	
        [InspectorButton]
        protected void FrontLeft()
        {
            StartCoroutine(Build(AttackMovement.SideLeft).PlayAndWaitForCompletion());
        }

        [InspectorButton]
        protected void FrontRight()
        {
            StartCoroutine(Build(AttackMovement.SideRight).PlayAndWaitForCompletion());
        }

        [InspectorButton]
        protected void Front()
        {
            StartCoroutine(Build(AttackMovement.Front1).PlayAndWaitForCompletion());
        }

        /// <summary>
        /// Each press builds a fresh animation from the current field values, so edits in the
        /// inspector apply on the next press.
        /// </summary>
        IAnimation Build(BezierSegment curve)
        {
            return new AttackMovement(this, Movable, AttackMovementInfo, curve, TargetPoint, AnimationPanel);
        }
    }
}
