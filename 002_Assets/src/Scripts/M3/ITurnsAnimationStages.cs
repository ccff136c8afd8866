/*
 * Stages of animating game turns: begin, before and after each turn, then end with the composite
 * of animations.
 */
using M3.Animations;

namespace M3.Components
{
    public interface ITurnsAnimationStages
    {
        void BeginAnimation();

        void ProcessingGameTurn(GameTurn turn);

        void ProcessedGameTurn(GameTurn turn);

        void EndAnimation(ICompositeOfAnimations contextOfAnimations);
    }
}
