/*
 * Builds one shared punch effect on the battle field for a batch of punch attacks. The constructor
 * picks which side's field animations to use. CreateKickEffect builds the effect only while a flag
 * on the shared batch is unset, then sets that flag so later punches in the same batch return
 * null. The punch level depends on how many targets the batch has, and the effect is placed at the
 * first target's transform.
 */
using System.Linq;
using M3.Animations;

namespace UI.Battle.CardAnimations.Anims
{
    public class AttackPunch : Attack
    {
        protected readonly FieldAnimations _fieldAnimations;

        public AttackPunch(IBoardWithCards board, Model.IBattleSingleAction action,
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {
            // Defaults to the antagonist field and switches to the protagonist field when the
            // batch's player id differs from the local user id.
            _fieldAnimations = board.antagonistFieldAnimations;
            if (currentBatch.playerId != Main.Game.GetModel().userInfo.userId)
                _fieldAnimations = board.protagonistFieldAnimations;
        }

        public override IAnimation CreateKickEffect()
        {
            // The flag lives on the batch and not on this object, so only the first punch in the
            // batch to get here builds the effect.
            if (currentBatch.penetrationEffectIsSet)
            {
                return null;
            }

            currentBatch.penetrationEffectIsSet = true;
            return CreatePenetrationAnimation();
        }

        private AttackPunchFieldAnimation.Levels GetPunchLevel()
        {
            var countOfTargets = currentBatch.GetCountOfTargets();

            // Example: 3 or more targets give Three. With 2 targets the result is Two, unless the
            // batch also holds an AttackHero animation, which forces Three. With 0 or 1 target the
            // result is One unless AttackHero is present.
            if (countOfTargets > 2)
                return AttackPunchFieldAnimation.Levels.Three;

            if (currentBatch.ContainsAnimationOfType<AttackHero>())
                return AttackPunchFieldAnimation.Levels.Three;

            return countOfTargets < 2 ? AttackPunchFieldAnimation.Levels.One : AttackPunchFieldAnimation.Levels.Two;
        }

        private UnityEngine.Transform GetFirstTargetTransform()
        {
            // Enumerable.First throws InvalidOperationException if the batch has no target
            // transforms.
            return currentBatch.GetTargetsTransforms().First();
        }

        private IAnimation CreatePenetrationAnimation()
        {
            var level = GetPunchLevel();
            var t = GetFirstTargetTransform();
            return _fieldAnimations.CreatePunchAnimation(level, t);
        }
    }
}
