/*
 * Easing and durations in seconds for AttackMovement's lunge toward the target and its return.
 */
namespace UI.Battle.CardAnimations
{
    using System;
    using DG.Tweening;

    [Serializable]
    public class AttackMovementInfo
    {
        public Ease EasingIn = Ease.InCubic;

        public Ease EasingOut = Ease.OutCubic;

        public float FightingTime = 0.4f;

        public float RollbackTime = 0.4f;
    }
}
