/*
 * Builds the animations that show the match-3 board changing, working on the elements held by the
 * linked Match3Field. TurnsAnimation chains, for each game turn, a destroy phase and then a
 * parallel collapse-and-fill phase, framed by optional stage callbacks. The field's cells are
 * updated through Match3Field as each animation step runs, not when it is built. Player and
 * opponent finger-move animations are created once, added to the caller's composite and reused
 * until their completion callbacks clear them. Also acts as the IElementDisappearContext, lending
 * pooled particle systems and keeping cleanup animations until they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using M3.Controller;
using UnityEngine;
using Tutorial.Battle;

namespace M3.Components
{
    public class Match3FieldAnimation : MonoBehaviour, IElementDisappearContext
    {
        public Match3Field Field;

        /// <summary>
        /// CollapseOneStepMovement is seconds per cell moved, for both collapsing gems and new gems
        /// dropping in.
        /// </summary>
        [Space(10), Header("Collapse")]
        public DG.Tweening.Ease CollapseEase = DG.Tweening.Ease.Linear;
        public float CollapseOneStepMovement = 0.1f;

        [Space(10), Header("Player animation")]
        public float PlayerSwapDuration = 0.15f;
        public DG.Tweening.Ease PlayerSwapEase = DG.Tweening.Ease.Linear;

        public GemDisappearParticleSystem CollapseEffectPrefab;
        /// <summary>
        /// Created in Start, so particle allocation needs Start to have run.
        /// </summary>
        private ParentPrefabPool<GemDisappearParticleSystem> _disappearPsPool;

        /// <summary>
        /// Holds cleanup animations started through PendAndPlayCleanupActions until Update sees
        /// they are no longer in progress.
        /// </summary>
        [NotNull]
        private readonly List<IAnimation> _m3DisappearEffectsCleanupActions = new List<IAnimation>();

        [CanBeNull]
        private MoveAnimationOpponent _moveAnimationOpponent;
        [CanBeNull]
        private MoveAnimationPlayer _moveAnimationPlayer;

        [CanBeNull]
        public Element dontAnimatElement { get; set; }

        [UsedImplicitly]
        void Start()
        {
            _disappearPsPool = new ParentPrefabPool<GemDisappearParticleSystem>(this.gameObject,
                                                                                CollapseEffectPrefab,
                                                                                true,
                                                                                true);
        }

        [UsedImplicitly]
        private void Update()
        {
            // Iterates backwards so RemoveAt does not shift entries not yet visited.
            for (var i = _m3DisappearEffectsCleanupActions.Count - 1; i >= 0; --i)
            {
                var action = _m3DisappearEffectsCleanupActions[i];
                
                if (!action.inProgress)
                {
                    _m3DisappearEffectsCleanupActions.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// While a player move animation exists, further paths are appended to it; only the call
        /// that creates it adds it to the composite.
        /// </summary>
        public void ApplyMoveAnimationForCurrentPlayer(PointsPath fingerPath, ICompositeOfAnimations animations)
        {
            var moveAnimation = GetCurrentMoveAnimationPlayer(animations);
            moveAnimation.AddMoveAnimations(fingerPath);
        }

        public void CreateMoveAnimationForOpponentWithParts(PointsPath fingerPath, ICompositeOfAnimations animations)
        {
            var moveAnimation = GetCurrentMoveAnimationOpponent(animations);
            moveAnimation.AddMoveAnimations(fingerPath);
        }

        /// <summary>
        /// Stops the opponent move animation if one exists and does nothing otherwise.
        /// </summary>
        public void PendCompleteMoveAnimationForOpponentWithParts()
        {
            if (_moveAnimationOpponent != null)
            {
                _moveAnimationOpponent.Stop();
            }
        }

        /// <summary>
        /// A null stages object becomes an empty implementation. With two turns the chain is Begin,
        /// then Processing, the turn's coroutine and Processed for each turn, then End. The turn
        /// variable is declared inside the loop, so each closure keeps its own turn. Tutorial hooks
        /// run while the chain is built, before End is appended.
        /// </summary>
        public IAnimation TurnsAnimation(GameTurns turns, DisappearStyle slyle, [CanBeNull]ITurnsAnimationStages animationStages = null)
        {
            animationStages = animationStages ?? new TurnsAnimationStagesEmpty();
            var allTurns = new AnimationsPlayedOneByOne();
            allTurns.AppendAction(() => animationStages.BeginAnimation());
            for (int turnIdx = 0; turnIdx < turns.Count; ++turnIdx)
            {
                var turn = turns.GetTurn(turnIdx);
                allTurns.AppendAction(() => animationStages.ProcessingGameTurn(turn));
                allTurns.AppendAction(this, () => CreateTurnAnimation(turn, slyle));
                allTurns.AppendAction(() => animationStages.ProcessedGameTurn(turn));
            }

            InteractWithTutorial(allTurns);

            allTurns.AppendAction(() => animationStages.EndAnimation(allTurns));
            return allTurns;
        }

        /// <summary>
        /// Skipped when there is no game model; otherwise the composite is the tutorial's animation
        /// player only for the AfterMatch3Collapse call.
        /// </summary>
        private static void InteractWithTutorial(ICompositeOfAnimations allTurns)
        {
            var model = Main.Game.GetModelUnsafe();
            if (model == null)
            {
                return;
            }
            BattleTutorial.SetAnimationPlayerForTutorial(allTurns);
            BattleTutorial.AfterMatch3Collapse();
            BattleTutorial.ResetAnimationPlayerForTutorial();
        }

        private static IAnimation CreateChangeColorAnimation()
        {
            var container = new AnimationsPlayedOneByOne();
            return container;
        }

        /// <summary>
        /// One serial animation per changed cell, all run in parallel; each swaps the cell's
        /// element for a new one of the new color.
        /// </summary>
        public IAnimation CreateChangeColorAnimation(Fill colorChangeInfo)
        {
            var container = new AnimationsPlayedParallel();
            foreach (var element in colorChangeInfo)
            {
                container.AddAnimation(CreateChangeColorAnimationForOneElement(element.point, element.color));
            }

            return container;
        }

        [NotNull]
        private IAnimation CreateChangeColorAnimationForOneElement(Point point, Colors newColor)
        {
            var container = new AnimationsPlayedOneByOne();
            container.AddAnimation(CreateChangeColorAnimation());
            container.AppendAction(() => Field.SetElement(point, newColor));
            return container;
        }


        /// <summary>
        /// Lazily created; the completion callback clears the field, so the next call after it
        /// finishes builds a new one and adds it to the composite passed then. While one exists,
        /// the animations argument is ignored.
        /// </summary>
        private MoveAnimationOpponent GetCurrentMoveAnimationOpponent(ICompositeOfAnimations animations)
        {
            if (_moveAnimationOpponent != null)
            {
                return _moveAnimationOpponent;
            }

            _moveAnimationOpponent = new MoveAnimationOpponent(this, () => { _moveAnimationOpponent = null; });
            animations.AddAnimation(_moveAnimationOpponent);

            return _moveAnimationOpponent;
        }

        private MoveAnimationPlayer GetCurrentMoveAnimationPlayer(ICompositeOfAnimations animations)
        {
            if (_moveAnimationPlayer != null)
            {
                return _moveAnimationPlayer;
            }

            _moveAnimationPlayer = new MoveAnimationPlayer(this, () => { _moveAnimationPlayer = null; });
            animations.AddAnimation(_moveAnimationPlayer);

            return _moveAnimationPlayer;
        }

        /// <summary>
        /// Cells are visited in order of x + y, and the first with an element becomes the origin
        /// for the disappear offsets: matches at (2,3), (3,3), (4,3) get (0,0), (1,0), (2,0). Cells
        /// already empty are skipped, and each cell is emptied only after its disappear animation
        /// ends.
        /// </summary>
        [NotNull]
        private IAnimation CreateGameTurnDestroyAnimation(GameTurn turn, DisappearStyle style)
        {
            var container = new AnimationsPlayedParallel();
            Point? startPoint = null;
            foreach (var point in turn.matches.AllPoints.OrderBy(x => x.x + x.y))
            {
                var element = Field.GetElement(point);
                if (element == null)
                {
                    continue;
                }

                // For fix flashing at multiple matches
                if (startPoint == null)
                {
                    startPoint = point;
                }

                var localPoint = point - startPoint.Value;
                var serial = container.AppendSerial();
                serial.AddAnimation(element.Disappear(localPoint, this, style));
                serial.AppendAction(() => Field.SetElement(point, Colors.Undefined));
            }

            return container;
        }

        /// <summary>
        /// Returns an empty container when the turn has no collapse.
        /// </summary>
        [NotNull]
        private IAnimation CreateGameTurnCollapseAnimation(GameTurn turn)
        {
            var container = new AnimationsPlayedParallel();
            if (turn.collapse == null)
            {
                return container;
            }

            foreach (var collapseMove in turn.collapse)
            {
                container.AppendAction(this, MakeCollapseAction(collapseMove));
            }

            return container;
        }

        /// <summary>
        /// Positions and duration are computed when built; the swap happens when the action runs.
        /// SwapElements places the element at the target, so it is put back at the source and
        /// tweened down. Duration is the distance in cells times CollapseOneStepMovement: (2,1) to
        /// (2,4) is 3 × 0.1 = 0.3 s. Throws if no element reaches the target.
        /// </summary>
        private Func<YieldInstruction> MakeCollapseAction([NotNull] CollapseMove collapseMove)
        {
            var fromCoord = Field.CalcLocalPosition(collapseMove.from);
            var toCoord = Field.CalcLocalPosition(collapseMove.to);
            var length = (collapseMove.from - collapseMove.to).magnitude;
            var duration = (float)(length * CollapseOneStepMovement);

            return () =>
            {
                Field.SwapElements(collapseMove.from, collapseMove.to); //because it is colapse
                var element = Field.GetElement(collapseMove.to);
                if (element == null)
                {
                    throw new InvalidOperationException("Nothing to do");
                }

                element.transform.localPosition = fromCoord;
                return element.transform.DOLocalMove(toCoord, duration).SetEase(CollapseEase).WaitForCompletion();
            };
        }

        [NotNull]
        private IAnimation CreateGameTurnFillNewGemsDropUpToDownAnimation(GameTurn turn)
        {
            var container = new AnimationsPlayedParallel();
            foreach (var filledPoint in turn.fill)
            {
                container.AppendAction(this, MakeCreateAndMoveAction(turn, filledPoint));
            }

            return container;
        }

        /// <summary>
        /// Each new gem starts as many cells above its target as its column has fills and falls
        /// that many steps. Three fills in column 4 with target (4,1) start at (4,-2) and take 3 ×
        /// 0.1 = 0.3 s, so the column's gems fall together.
        /// </summary>
        private Func<YieldInstruction> MakeCreateAndMoveAction(GameTurn turn, Fill.Element filledPoint)
        {
            var point = filledPoint;

            var targetPoint = point.point;
            var countBeforeTargetPoint = turn.fill.Count(x => targetPoint.x == x.point.x);
            var behindTargetPoint = targetPoint - new Point(0, countBeforeTargetPoint);
            float duration = countBeforeTargetPoint * CollapseOneStepMovement;

            var localCoord = Field.CalcLocalPosition(behindTargetPoint);
            var targetCoord = Field.CalcLocalPosition(targetPoint);
            Func<YieldInstruction> action = () =>
            {
                Field.SetElement(targetPoint, point.color);
                var element = Field.GetElement(targetPoint);
                if (element == null)
                {
                    throw new InvalidOperationException();
                }

                element.transform.localPosition = localCoord;
                return element.transform.DOLocalMove(targetCoord, duration).SetEase(CollapseEase).WaitForCompletion();
            };

            return action;
        }

        /// <summary>
        /// The destroy phase finishes before collapse and fill start; collapse and fill run in
        /// parallel.
        /// </summary>
        [NotNull]
        private IEnumerator CreateTurnAnimation(GameTurn turn, DisappearStyle style)
        {
            var turnAnimations = new AnimationsPlayedOneByOne();
            turnAnimations.AddAnimation(CreateGameTurnDestroyAnimation(turn, style));

            var afterMemoriesAnimations = turnAnimations.AppendParallel();
            afterMemoriesAnimations.AddAnimation(CreateGameTurnCollapseAnimation(turn));
            afterMemoriesAnimations.AddAnimation(CreateGameTurnFillNewGemsDropUpToDownAnimation(turn));

            return turnAnimations.PlayAndWaitForCompletion();
        }

        /// <summary>
        /// Parents the pooled system under the field on the field's layer and sets it up with the
        /// back widget, which throws when none exists; it is returned inactive.
        /// </summary>
        GemDisappearParticleSystem IElementDisappearContext.AllocateParticleSystem(Color psColor)
        {
            var ps = _disappearPsPool.GetObject();
            ps.transform.parent = this.Field.transform;
            NGUITools.SetChildLayer(ps.transform, this.Field.gameObject.layer);
            ps.Setup(this.Field.GetAnyBackWidget(), psColor);
            ps.gameObject.SetActive(false);
            return ps;
        }

        /// <summary>
        /// Moves the system back under this object and deactivates it before pooling it again.
        /// </summary>
        void IElementDisappearContext.FreeParticleSystem(GemDisappearParticleSystem ps)
        {
            ps.transform.parent = this.transform;
            ps.gameObject.SetActive(false);
            _disappearPsPool.ReturnObject(ps);
        }

        /// <summary>
        /// The animation is kept in the list so it can be dropped once Update sees it finished.
        /// </summary>
        void IElementDisappearContext.PendAndPlayCleanupActions(IAnimation anim)
        {
            _m3DisappearEffectsCleanupActions.Add(anim);
            anim.Play();
        }
    }
}
