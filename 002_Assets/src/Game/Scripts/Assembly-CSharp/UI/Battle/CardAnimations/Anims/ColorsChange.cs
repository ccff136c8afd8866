/*
 * Recolors the match-3 board as an animation step. The color change data is taken from the action
 * and the driver from the settings when the object is built. The recolor is played as a preceding
 * animation through the driver. There is no target animation and nothing to apply at the end.
 */
using JetBrains.Annotations;
using M3;
using Model;

#pragma warning disable 612

namespace UI.Battle.CardAnimations.Anims
{
    public class ColorsChange : CardAnimation
    {
        public ColorsChange(
            [NotNull] IBoardWithCards board,
            [NotNull] IBattleSingleAction action,
            [NotNull] AdditionalAnimationInfo settings,
            BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {
            // Both values are read once here and reused by every call to CreatePrecedingAnimation.
            colorChangeInfo = action.GetColorChangeInfo();
            driver = settings.Match3Driver;
        }

        public global::M3.Components.Match3Driver driver { get; private set; }
        public Fill colorChangeInfo { get; private set; }

        public override M3.Animations.IAnimation CreateAnimationOnTarget()
        {
            return null;
        }

        public override M3.Animations.IAnimation CreatePrecedingAnimation()
        {
            return driver.MakeColorChange(colorChangeInfo);
        }

        public override void ApplyFinalValues()
        {
            //do nothing
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
