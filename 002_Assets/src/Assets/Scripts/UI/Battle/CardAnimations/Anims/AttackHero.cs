/*
 * Animates a hit on a hero using the health after the attack and the damage value from the action.
 * It reports through IHeroKilledStatus whether the hit kills the hero.
 */
using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.Anims
{
    public class AttackHero : HeroAnimation, IHeroKilledStatus
    {
        public int damage { get; set; }
        public int newHealth { get; set; }

        public AttackHero(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newHealth  = action.GetHealth();
            damage = action.GetValue();
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            return targetHero.Hit(newHealth, damage);
        }

        public override void ApplyFinalValues()
        {
            targetHero.SetHealth(newHealth);
        }

        public override bool isNeedBigView { get { return false;} }
        /// <summary>
        /// True at 0 or below, so newHealth 0 counts as killed and 1 does not.
        /// </summary>
        public bool isHeroKilled { get { return newHealth <= 0;} }
    }
}
