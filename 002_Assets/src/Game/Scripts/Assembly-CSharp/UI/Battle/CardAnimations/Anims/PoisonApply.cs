/*
 * One poison damage step on a unit card. The new health and poison amount come from the action.
 * The card plays its poison-progress animation with both values, while ApplyFinalValues writes
 * only the new health. Both are skipped when the target has no controller.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class PoisonApply : CardAnimation
    {
        public PoisonApply(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newHealth = action.GetHealth();
            poisonAmount = action.GetValue();
        }

        public int poisonAmount { get; set; }
        public int newHealth { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            return (targetController != null ? targetController.PoisonProgress (newHealth, poisonAmount) : null);
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.SetHealth(newHealth);
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
