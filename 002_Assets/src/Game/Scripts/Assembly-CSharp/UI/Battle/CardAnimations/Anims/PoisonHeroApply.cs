/*
 * One poison damage step on a hero. The hero plays poison progress with the new health and amount
 * from the action, and ApplyFinalValues writes the new health. Through IHeroKilledStatus it
 * reports the hero as killed from that same health value.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class PoisonHeroApply : HeroAnimation, IHeroKilledStatus
    {
        public PoisonHeroApply(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newHealth = action.GetHealth();
            poisonAmount = action.GetValue();
        }

        public int poisonAmount { get; set; }
        public int newHealth { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            return targetHero.PoisonProgress (newHealth, poisonAmount);
        }

        public override void ApplyFinalValues()
        {
            targetHero.SetHealth(newHealth);
        }

        public override bool isNeedBigView { get { return false; } }

        public bool isHeroKilled
        {
            // Example: a newHealth of 0 or -2 gives true; a newHealth of 1 gives false.
            get { return newHealth <= 0; }
        }
    }
}
