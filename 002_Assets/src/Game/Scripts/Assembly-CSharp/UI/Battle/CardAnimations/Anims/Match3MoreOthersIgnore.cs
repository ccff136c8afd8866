/*
 * Plays the Match3MoreOthersIgnoreApply animation through BuildForTarget. ApplyFinalValues only
 * logs a warning and sets no state on the card.
 */
using M3.Animations;
using Model;
using UI.Battle.UnitCard;

namespace UI.Battle.CardAnimations.Anims
{
    public class Match3MoreOthersIgnore : CardAnimation
    {
        public Match3MoreOthersIgnore(IBoardWithCards board, IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        { }

        public override IAnimation CreateAnimationOnTarget()
        {
            return BuildForTarget(t => t.Match3MoreOthersIgnoreApply());
        }

        public override void ApplyFinalValues()
        {
            NorleTia.Log.WarningWitoutStack("[Match3MoreOthersIgnore] What I should do here?");
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
