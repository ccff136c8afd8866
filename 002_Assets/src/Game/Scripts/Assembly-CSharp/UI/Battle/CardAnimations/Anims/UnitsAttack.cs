/*
 * Turns on the next-turn mark for each unit card listed by the action's match-3 active ids. The
 * ids are resolved to cards at construction, and any id with no card on the board is dropped. The
 * marks are switched on in the preceding animation. No source, target or final-value work is done.
 */
using System.Collections.Generic;
using System.Linq;
using M3;
using M3.Animations;
using Model;
using UI.Battle.VisualModel;

namespace UI.Battle.CardAnimations.Anims
{
    public class UnitsAttack : CardAnimation
    {
        public UnitsAttack(IBoardWithCards board, IBattleSingleAction action, 
            AdditionalAnimationInfo settings, BatchOfAnimations currentBatch)
            : base(board, action, settings, currentBatch)
        {
            var ids = action.GetMatch3ActiveIds();
            unitsToActivate = ids
                .Select(board.GetCardById)
                .Where(x => x != null)
                .ToList();
        }

        protected List<UIBoardItem> unitsToActivate { get; set; }

        public override IAnimation CreatePrecedingAnimation()
        {
            return BuildFromDelegate(() => unitsToActivate.ForEach(x => x.ActivateNextTurnMark()));
        }

        public override IAnimation CreateAnimationOnTarget() { return null; }
        public override void ApplyFinalValues() {}

        /// <summary>
        /// The big view is requested only when at least one id resolved to a card; ids that were
        /// dropped do not count.
        /// </summary>
        public override bool isNeedBigView { get { return unitsToActivate.Count > 0; } }

        public override IAnimation CreateAnimationOnSource()
        {
            return null;
        }
    }
}
