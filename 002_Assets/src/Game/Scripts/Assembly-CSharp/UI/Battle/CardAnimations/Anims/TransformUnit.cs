/*
 * Replaces the unit shown in a board slot with a different unit. The constructor requires a
 * target, reads the new board id and the new unit's catalog id from the action, and looks the unit
 * up in the board's catalog. The swap clears the slot and sets a new Unit; it runs identically as
 * the target animation and as the final-value step.
 */
using System;
using JetBrains.Annotations;
using M3.Animations;
using Model;
using UI.Battle.VisualModel;

namespace UI.Battle.CardAnimations.Anims
{
    public class TransformUnit : CardAnimation
    {
        public TransformUnit(IBoardWithCards board, IBattleSingleAction action, AdditionalAnimationInfo settings,
            BatchOfAnimations currentBatch) : base(board, action, settings, currentBatch)
        {
            // Throws InvalidOperationException when the action has no target, so targetUnit can
            // never be null after construction.
            if (target == null)
                throw new InvalidOperationException("Transform unit witout target");
            targetUnit = target;

            boardId = action.GetNewIdUnit();
            var newUnitId = action.GetIdUnitNewDictionary();
            newUnit = board.catalog.GetUnitById(newUnitId);
        }

        [NotNull]
        public IUnitInfo newUnit { get; private set; }

        public int boardId { get; private set; }
        [NotNull]
        public UIBoardItem targetUnit { get; private set; }

        public override IAnimation CreateAnimationOnTarget()
        {
            // The same DoTransform is used here and in ApplyFinalValues, so if both run, the slot
            // is cleaned and set twice.
            return BuildFromDelegate(DoTransform);
        }

        private void DoTransform()
        {
            targetUnit.Clean();
            targetUnit.SetUnit(new Unit(newUnit, boardId));
        }

        public override void ApplyFinalValues()
        {
            DoTransform();
        }

        public override bool isNeedBigView { get { return false; } }
    }
}
