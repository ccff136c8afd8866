/*
 * Removes mana from the target hero, with all of it run as the source animation. The hero's mana
 * animation plays with the amount negated, in parallel with the source card's decrease effect
 * aimed at the hero's mana text. ApplyFinalValues sets the final mana on the hero view.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class ManaDecrease : HeroAnimation
    {
        public ManaDecrease(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newMana = action.GetMana();
            manaStealed = action.GetValue();
        }

        public int manaStealed { get; set; }
        public int newMana { get; set; }

        public override IAnimation CreateAnimationOnSource()
        {
            // Without a source card, only the base source animation is returned.
            if (sourceController == null)
                return base.CreateAnimationOnSource();

            // Unlike ManaAdd, the parallel result is returned directly and not passed through
            // CombineWithOffTurnMark.
            var result = new AnimationsPlayedParallel();
            // Example: an action value of 3 and new mana of 5 plays as ManaAdd(5, -3).
            result.AddAnimation(targetHero.ManaAdd(newMana, -manaStealed));
            var sourceEffect = sourceController.CreateManaDecreaseEffect(targetHero.flyingTextManaOrigin);
            if (sourceEffect != null)
            {
                result.AddAnimation(sourceEffect);
            }
            return result;
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            return null;
        }

        public override void ApplyFinalValues()
        {
            heroView.SetMana(newMana);
        }

        public override bool isNeedBigView
        {
            get { return false; }
        }
    }
}
