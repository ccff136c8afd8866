/*
 * Stuns a target card. The animated path plays StunApply on the card controller, and the direct
 * path calls StunOn. Both do nothing when the target has no controller.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class Stun : CardAnimation
    {
        public Stun(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
            return (targetController != null ? targetController.StunApply() : null);
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.StunOn();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
