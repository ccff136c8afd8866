/*
 * Adds mana to the target hero. The new total and the amount come from the action. All the visuals
 * run on the source side: first the source card's fly effect toward the hero's mana text, then the
 * hero's mana-add animation. Nothing runs on the target side, and ApplyFinalValues sets the new
 * mana on the hero view.
 */
using M3.Animations;
using Model;
using UI.Battle.VisualModel;

namespace UI.Battle.CardAnimations.Anims
{
    public class ManaAdd : HeroAnimation
    {
        public ManaAdd(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            newMana = action.GetMana();
            manaAdded = action.GetValue();
        }

        public int manaAdded { get; set; }
        public int newMana { get; set; }

        public override IAnimation CreateAnimationOnSource()
        {
            return CombineWithOffTurnMark(GetAnimationOnSource());
        }

        private IAnimation GetAnimationOnSource()
        {
            // Without a source card only the base source animation is used, so the hero's mana-add
            // animation is not played.
            if (sourceController == null)
                return base.CreateAnimationOnSource();

            var result = new AnimationsPlayedOneByOne();

            var fromSource = sourceController.CreateManaAddFlyEffect(targetHero.flyingTextManaOrigin);
            // The fly effect is optional; the hero's mana animation is appended either way.
            if (fromSource != null)
            {
                result.AddAnimation(fromSource);
            }

            result.AddAnimation(targetHero.ManaAdd(newMana, manaAdded));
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

        public override bool isNeedBigView { get { return false; } }
    }
}
