/*
 * Plays the target card controller's destroy animation, or nothing when the target has no
 * controller. It applies no final values and never requests the big view.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class Destroy : CardAnimation
    {
        public Destroy(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        { }

        public override IAnimation CreateAnimationOnTarget()
        {
            return targetController != null ? targetController.BuildDestroy() : null;
        }

        public override void ApplyFinalValues()
        {
            //do nothing
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
