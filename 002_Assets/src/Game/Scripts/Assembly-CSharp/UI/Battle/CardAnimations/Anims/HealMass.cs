/*
 * A mass heal whose source is a hero. Through MassEffect it supplies this side's field mass-heal
 * animation as the kick effect, and unlike the single-target animations it requests the big view.
 */
using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.Anims
{
    public class HealMass : MassEffect
    {
        public HealMass(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        protected override IAnimation CreateFieldEffect(FieldAnimations anims)
        {
            return anims.CreateMassHealAnimation();
        }

        public override bool isNeedBigView
        {
            get { return true; }
        }
    }
}
