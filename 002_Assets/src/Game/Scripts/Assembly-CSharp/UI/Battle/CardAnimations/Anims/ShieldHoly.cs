/*
 * Gives a target card a holy shield. The animated path plays ShieldHolyApply on the card
 * controller, and the direct path calls ShieldHolyOn. Both do nothing when the target has no
 * controller.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class ShieldHoly : CardAnimation
    {
        public ShieldHoly(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
            return (targetController != null ? targetController.ShieldHolyApply() : null);
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.ShieldHolyOn();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
