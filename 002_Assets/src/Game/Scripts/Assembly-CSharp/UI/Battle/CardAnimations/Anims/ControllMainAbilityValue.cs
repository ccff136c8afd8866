/*
 * Abstract base for animations that raise or lower a unit card's main ability value. The change
 * amount comes from the action. Subclasses set newValue, which is shown together with the amount
 * on the animated path and written straight to the card by ApplyFinalValues.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public abstract class ControllMainAbilityValue : CardAnimation
    {
        protected ControllMainAbilityValue(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings,
            BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {
            amplifyAmount = action.GetValue();
        }

        public int amplifyAmount { get; protected set; }
        public int newValue { get; protected set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            // A missing target controller yields null, so nothing is queued for a card that is not
            // on the board.
            return targetController == null
                ? null
                : BuildFromDelegate(() => targetController.AmplifyOrWeakMainAbility(newValue, amplifyAmount));
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.SetMainAbilityValue(newValue);
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
