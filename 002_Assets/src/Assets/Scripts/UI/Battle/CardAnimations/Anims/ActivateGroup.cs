/*
 * A card animation that builds no animation on its target, applies no final values and reports
 * isNeedBigView from a field that starts as false.
 */
using JetBrains.Annotations;
using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.Anims
{
    public class ActivateGroup : CardAnimation
    {
        private bool _isNeedBigView;
        
        public ActivateGroup([NotNull] IBoardWithCards board, [NotNull] IBattleSingleAction action, [NotNull] AdditionalAnimationInfo settings, [NotNull] BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
        }

        public override IAnimation CreateAnimationOnTarget()
        {
            return null;
        }

        public override void ApplyFinalValues()
        {
            
        }

        public override bool isNeedBigView { get { return _isNeedBigView;} }
    }
}
