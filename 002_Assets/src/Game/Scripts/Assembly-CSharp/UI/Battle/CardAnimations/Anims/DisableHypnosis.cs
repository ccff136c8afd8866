/*
 * Covers an action that ends hypnosis but adds no visuals of its own. It builds no target
 * animation, ApplyFinalValues does nothing, and it never requests the big view.
 */
using M3.Animations;
using JetBrains.Annotations;
using Model;
using UI.Battle.UnitCard;

#pragma warning disable 612

namespace UI.Battle.CardAnimations.Anims
{
    public class DisableHypnosis : CardAnimation
    {
        public DisableHypnosis([NotNull] IBoardWithCards board, [NotNull] IBattleSingleAction action, [NotNull] AdditionalAnimationInfo settings,
            [NotNull] BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
			return null;
        }

        public override void ApplyFinalValues()
        {
            //do nothing
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
