/*
 * Card and hero animations for single battle actions. Each one reads the target value from the
 * action in its constructor, offers an animated path and an instant ApplyFinalValues path, and
 * reports that it does not need the big view. Card variants return no animation and do nothing
 * when targetController is null.
 */
using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.Anims
{
    public class AmplifyHealth : CardAnimation
    {
        public AmplifyHealth(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            // Read once at construction. Both the animated and the instant path apply this value.
            newMaxHealth = action.GetHealthMax();
        }

        public int newMaxHealth { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            if(targetController == null)
                return null;
            // No visual transition: the animation just sets the new maximum when it runs.
            return BuildFromDelegate(ApplyFinalValues);
        }

        public override void ApplyFinalValues()
        {
            if(targetController == null)
                return;
            targetController.SetMaxHealth(newMaxHealth);
        }

        public override bool isNeedBigView { get { return false;} }
    }

    public class AmplifyOrWeakAttack : ControllMainAbilityValue
    {
        /// <summary>
        /// Stores the action's attack value as the new main ability value for the base class.
        /// </summary>
        public AmplifyOrWeakAttack(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newValue = action.GetAttack();
        }
    }

    public class AmplifyOrWeakHeal : ControllMainAbilityValue
    {
        /// <summary>
        /// Same as the attack variant, but stores the action's heal value.
        /// </summary>
        public AmplifyOrWeakHeal(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newValue = action.GetHeal();
        }
    }

    public class ArmorOnHero : HeroAnimation
    {
        public ArmorOnHero(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
        }

        /// <summary>
        /// The animated path plays ArmorApply on the target hero, while the instant path switches
        /// the armor on directly.
        /// </summary>
        public override IAnimation CreateAnimationOnTarget()
        {
            return targetHero.ArmorApply();
        }

        public override void ApplyFinalValues()
        {
            targetHero.ArmorOn();
        }

        public override bool isNeedBigView { get { return false;} }
    }

    public class Attack : CardAnimation
    {
        public int damage { get; set; }
        public int healthAfterAttack { get; set; }

        public Attack(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            healthAfterAttack = action.GetHealth();
            // The damage comes from GetDeltaValueSafe, while the health is the absolute value
            // after the hit, and both are passed to Hit.
            damage = action.GetDeltaValueSafe();
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            return targetController == null ? null : targetController.Hit(healthAfterAttack, damage);
        }

        public override void ApplyFinalValues()
        {
            if(targetController == null)
                return;
            targetController.SetHealth(healthAfterAttack);
            // A card left at 0 or less is reset and switched off. For example, health 2 only
            // updates the number, but 0 or -1 also removes the card.
            if(healthAfterAttack <= 0)
            {
                targetController.ResetCardAndSwitchOff();
            }
        }

        public override bool isNeedBigView { get { return false;} }
    }
}
