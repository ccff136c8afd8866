/*
 * Heals a hero. The new health and amount come from the action. The hero's heal animation always
 * follows a 0.1 second wait. The source card, when present, plays its healer animation on the
 * source side. ApplyFinalValues writes the new health straight to the hero.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class HealHero : HeroAnimation
    {
        public HealHero(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings,
            BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newHealth = action.GetHealth();
            healAmount = action.GetValue();
        }

        public int healAmount { get; set; }
        public int newHealth { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            // Unlike Heal on cards, targetHero is used without a null check and there is no
            // self-heal case.
            var toTarget = targetHero.Heal(newHealth, healAmount);
            if (toTarget == null)
                return null;

            var result = new AnimationsPlayedOneByOne();
            result.AppendWaitForSeconds(0.1f);
            result.AddAnimation(toTarget);

            return result;
        }

        public override IAnimation CreateAnimationOnSource()
        {
            return CombineWithOffTurnMark(GetAnimationOnSource());
        }

        private IAnimation GetAnimationOnSource()
        {
            // Null when there is no source card controller.
            return sourceController != null ? sourceController.Healer() : null;
        }

        public override void ApplyFinalValues()
        {
            targetHero.SetHealth(newHealth);
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
