using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.Anims
{
    /// <summary>
    /// Базовая декорация для анимаций массовых эффектов источником которых является герой
    /// в поле сражения применят эффекты сразу по всей линии расположении карточек
    /// </summary>
    public abstract class MassEffect : HeroAnimation
    {
        protected MassEffect(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
            :base(board, action, settings, currentBatch)
        {
            // The field is chosen from heroView, so the effect lands on that hero's own side.
            fieldAnimations = board.GetMyFieldAnimations(heroView);
        }

        /// <summary>
        /// All visible work happens in the kick effect. The target animation and the final values
        /// are empty, so skipping animations changes no state.
        /// </summary>
        public override IAnimation CreateKickEffect()
        {
            return CreateFieldEffect(fieldAnimations);
        }

        public FieldAnimations fieldAnimations { get; set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            return null;
        }

        public override void ApplyFinalValues()
        {
            //do nothing
        }

        protected abstract IAnimation CreateFieldEffect(FieldAnimations anims);
    }
}
