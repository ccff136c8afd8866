/*
 * Hero version of Poison. It plays the hero's PoisonApply animation and calls PoisonOn in
 * ApplyFinalValues. targetHero is used with no null check.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class PoisonHero : HeroAnimation
    {
        public PoisonHero(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
            return targetHero.PoisonApply();
        }

        public override void ApplyFinalValues()
        {
            targetHero.PoisonOn();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
