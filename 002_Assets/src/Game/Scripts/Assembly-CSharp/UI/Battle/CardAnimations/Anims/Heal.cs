/*
 * Heals a unit card; it also defines HealCell, a subclass with no changes. The new health and
 * healed amount come from the action. The target card plays its heal animation, and the source
 * card plays its healer animation unless it is healing itself. ApplyFinalValues only writes the
 * new health.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class Heal : CardAnimation
    {
        public Heal(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newHealth = action.GetHealth();
            healAmount = action.GetValue();
        }

        public int healAmount { get; set; }
        public int newHealth { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            // Null when the target has no controller or when its Heal returns nothing; in that
            // case no sequence is built.
            var toTarget = (targetController != null ? targetController.Heal(newHealth, healAmount) : null);
            if (toTarget == null)
                return null;

            var result = new AnimationsPlayedOneByOne();
            // Example: a card healing itself gets neither the 0.1 second wait nor a healer
            // animation. A card healing another card gets the wait first, then the heal.
            if (targetController != sourceController)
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
            // Null for a self-heal, where target and source are the same controller, and for a
            // missing source. Otherwise this is the source's Healer animation.
            return targetController != null && targetController == sourceController
                ? null
                : (sourceController == null ? null : sourceController.Healer());
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.SetHealth(newHealth);
        }

        public override bool isNeedBigView { get { return false; } }
    }

    /// <summary>
    /// Adds no members, so it behaves exactly like Heal.
    /// </summary>
    public class HealCell : Heal
    {
        public HealCell(IBoardWithCards board, IBattleSingleAction action, 
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) 
            : base(board, action, settings, currentBatch)
        {
        }
    }
}
