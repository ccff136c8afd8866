/*
 * Removes one spell effect from a target unit card. The effect type comes from the action's
 * "effect" field, defaulting to Undefined when absent. The animated path wraps ApplyFinalValues,
 * so both paths do the same removal.
 */
using M3.Animations;
using JetBrains.Annotations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class EffectRemoveUnit : CardAnimation
    {
        private readonly EffectTypes _effect;

        public EffectRemoveUnit([NotNull] IBoardWithCards board, [NotNull] IBattleSingleAction action,
            [NotNull] AdditionalAnimationInfo settings,
            [NotNull] BatchOfAnimations currentBatch
        )
            : base(board, action, settings, currentBatch)
        {
            _effect = action.sourceObject.GetEnum("effect", EffectTypes.Undefined);
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            return BuildFromDelegate(ApplyFinalValues);
        }

        public override void ApplyFinalValues()
        {
            // This check makes the delegate built in CreateAnimationOnTarget do nothing for a card
            // without a controller, rather than fail.
            if (targetController != null)
            {
                targetController.spellEffectsController.RemoveSpellEffect(_effect, new AnimationSystem.AnimationParameters(this));
            }
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
