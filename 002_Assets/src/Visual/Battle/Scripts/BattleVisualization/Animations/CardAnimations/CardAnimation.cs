/*
 * Base for one battle action's visual pieces inside a batch. The constructor resolves the acting
 * card and its target from the board, and the virtual Create methods let subclasses supply
 * preceding, kick and target animations. CreateAnimationOnSource turns an attack with both ends
 * present into an AttackMovement. That AttackMovement carries the whole batch's target and kick
 * animations, and the batch is marked so it does not play the target animations a second time.
 */
namespace UI.Battle.CardAnimations
{
    using System;
    using JetBrains.Annotations;
    using M3.Animations;
    using Math;
    using Model;
    using UI.Battle.VisualModel;
    using UnitCard;
    using UnityEngine;

    public abstract class CardAnimation : ICardAnimation
    {
        protected CardAnimation(
            [NotNull] IBoardWithCards board,
            [NotNull] IBattleSingleAction action,
            [NotNull] AdditionalAnimationInfo settings,
            [NotNull] BatchOfAnimations currentBatch)
        {
            if (board == null)
            {
                throw new ArgumentNullException("board");
            }

            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            if (currentBatch == null)
            {
                throw new ArgumentNullException("currentBatch");
            }

            this.settings = settings;
            this.currentBatch = currentBatch;
            battleAction = action.action;

            // The source is set only when the unit id is on the board; otherwise it stays null and
            // later builders fall back or return null.
            if (action.ContainsUnitId())
            {
                var unitId = action.GetUnitId();
                var isOnBoard = board.IsBoardContainsCard(unitId);
                if (isOnBoard)
                {
                    source = board.GetCardById(unitId);
                }
            }

            // Without a target id the action targets its own source, so a self action without a
            // board source leaves both ends null.
            if (action.ContainsTargetId())
            {
                var targetId = action.GetTargetId();
                target = board.GetCardById(targetId);
            }
            else
            {
                target = source;
            }
        }


        public AdditionalAnimationInfo settings { get; private set; }

        [NotNull]
        public BatchOfAnimations currentBatch { get; private set; }

        [CanBeNull]
        protected UnitCardEffectsController sourceController

        {
            get { return source != null ? source.GetActionsPlayer() : null; }
        }

        [CanBeNull]
        protected UnitCardEffectsController targetController
        {
            get { return target != null ? target.GetActionsPlayer() : null; }
        }

        public virtual IAnimation CreateKickEffect()
        {
            return null;
        }

        public virtual IAnimation CreatePrecedingAnimation()
        {
            return null;
        }

        /// <summary>
        /// Wraps the off-turn mark deactivation in a delegate animation, so the mark changes when
        /// the kick effects play, not when the animation is built.
        /// </summary>
        private IAnimation CreateOffTurnMarkAnimation()
        {
            if (source != null)
            {
                return BuildFromDelegate(() => { source.DeactivateNextTurnMark(); });
            }

            return null;
        }

        public BattleActionType battleAction { get; private set; }

        public abstract IAnimation CreateAnimationOnTarget();

        public virtual Transform GetTargetTransform()
        {
            return target != null ? target.view.transform : null;
        }

        public UIBoardItem source { get; private set; }

        public UIBoardItem target { get; private set; }

        /// <summary>
        /// Falls back to BuildAttackOnSource when there is no source or no target transform, and in
        /// that case the batch keeps playing the target animations itself.
        /// </summary>
        public virtual IAnimation CreateAnimationOnSource()
        {
            var to = GetTargetTransform();
            if (source == null || to == null)
            {
                return BuildAttackOnSource();
            }

            var sourceView = source.view;
            // Set while BatchOfAnimations.BuildAnimation is still running, before it checks the
            // flag, so the target animations play only when the lunge reaches the target.
            currentBatch.targetAnimationsFiredExternally = true;
            var attackMovement =

                new AttackMovement(
                        source.view,
                        source.view.transform,
                        settings.AttackMovementInfo,
                        GetAttackMovementBezierSegment(),
                        to,
                        settings.AttackAnimationPanel)
                    {
                        kickTargetAnimation = currentBatch.BuildTargetAnimations(),
                        kickEffectAnimation = BuildKickEffectAnimations(currentBatch),
                        card = sourceView,
                    }
                ;

            return attackMovement;
        }

        /// <summary>
        /// When either part is null the other is returned unchanged, so two nulls yield null; only
        /// with both present are they wrapped in a parallel group.
        /// </summary>
        protected IAnimation CombineWithOffTurnMark(IAnimation whatToCombine)
        {
            var offTurnMarker = CreateOffTurnMarkAnimation();
            if (offTurnMarker == null || whatToCombine == null)
            {
                return offTurnMarker ?? whatToCombine;
            }

            var parallel = new AnimationsPlayedParallel();
            parallel.AddAnimation(offTurnMarker);
            parallel.AddAnimation(whatToCombine);
            return parallel;
        }

        private IAnimation BuildKickEffectAnimations(BatchOfAnimations batchOfAnimations)
        {
            return CombineWithOffTurnMark(batchOfAnimations.BuildKickEffectAnimations());
        }

        /// <summary>
        /// The null check uses the controller at build time, but the delegate reads
        /// targetController again, so the call receives the controller as of playback.
        /// </summary>
        [CanBeNull]
        protected IAnimation BuildForTarget([NotNull] Action<UnitCardEffectsController> action)
        {
            if (targetController == null)
            {
                return null;
            }

            return BuildFromDelegate(() => action(targetController));
        }

        protected IAnimation BuildForSource([NotNull] Action<UnitCardEffectsController> action)
        {
            if (sourceController == null)
            {
                return null;
            }

            return BuildFromDelegate(() => action(sourceController));
        }

        protected IAnimation BuildFromDelegate([NotNull] Action action)
        {
            return new EmptyAnimationWithAction(action);
        }

        /// <summary>
        /// Used when no lunge can be built; yields null without a source controller.
        /// </summary>
        protected virtual IAnimation BuildAttackOnSource()
        {
            return sourceController != null ? sourceController.Attacker() : null;
        }

        public abstract void ApplyFinalValues();

        /// <summary>
        /// Front1 is the fallback when either end is missing, which can happen when a subclass
        /// overrides GetTargetTransform.
        /// </summary>
        private BezierSegment GetAttackMovementBezierSegment()
        {
            if (source == null || target == null)
                return AttackMovement.Front1;
            return AttackMovement.GetBezierSegment(source.position, target.position);
        }

        public abstract bool isNeedBigView { get; }
    }
}
