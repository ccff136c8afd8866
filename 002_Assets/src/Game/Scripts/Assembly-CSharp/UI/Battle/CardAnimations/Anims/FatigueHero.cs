/*
 * A hero attack for fatigue that also shows the damage queued for the next step. That value comes
 * from the action's next value. It is pushed to the hero view before the base attack runs, on both
 * the animated path and the final-value path.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class FatigueHero : AttackHero
    {
        public FatigueHero(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) 
            : base(board, action, settings, currentBatch)
        {
            damageOnNextStep = action.GetValueNext();
        }

        public int damageOnNextStep { get; private set; }

        private void SetupNextDamage()
        {
            heroView.SetNextFatigueDamage(damageOnNextStep);
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            // The view is updated on both paths, so the next-damage display is correct whichever
            // path resolves the action.
            SetupNextDamage();
            return base.CreateAnimationOnTarget();
        }

        public override void ApplyFinalValues()
        {
            SetupNextDamage();
            base.ApplyFinalValues();
        }
    }
}
