/*
 * Gives a target card armor. The animated path plays ArmorApply on the card controller, and the
 * direct path calls ArmorOn. Both do nothing when the target has no controller.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class Shield : CardAnimation
    {
        public Shield(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
            return (targetController != null ? targetController.ArmorApply() : null);
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.ArmorOn();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
