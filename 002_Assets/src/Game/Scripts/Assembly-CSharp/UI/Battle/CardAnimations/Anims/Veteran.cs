/*
 * Shows a card becoming a veteran. The target animation runs in order: it enables all veteran
 * stars on the card view, waits 0.1 seconds, then plays the controller's VeteranApply. It needs
 * both a controller and a target, or it returns null. ApplyFinalValues calls VeteranOn, and there
 * is no source animation.
 */
using System.Collections.Generic;
using M3.Animations;
using Model;
using UI.Battle.UnitCard;
using NorleTia;

namespace UI.Battle.CardAnimations.Anims
{
    public class Veteran : CardAnimation
    {
        public Veteran(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings, BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {}

        public override IAnimation CreateAnimationOnTarget()
        {
            if (targetController == null)
                return null;

            if (target == null)
                return null;

            var view = target.view;

            var result = new AnimationsPlayedOneByOne();
            // The lambda runs only when the sequence plays, and it uses the view captured above.
            result.AppendAction(() => view.GetCardElements<UnitCardVeteranStars>().ForEach(x => x.EnableAllStars()));
            result.AppendWaitForSeconds(0.1f);
            result.AddAnimation(targetController.VeteranApply());
                
            return result;
        }

        public override IAnimation CreateAnimationOnSource()
        {
            return null;
        }

        public override void ApplyFinalValues()
        {
            if(targetController != null)
                targetController.VeteranOn();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
