/*
 * Describes one card animation between an optional source and target board item. Each Create
 * method may return null, so callers must check each result before playing it.
 */
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.VisualModel;
using Model;
using UnityEngine;
namespace UI.Battle.CardAnimations
{
    public interface ICardAnimation
    {
        [CanBeNull] UIBoardItem source { get; }

        [CanBeNull] UIBoardItem target { get; }
        BattleActionType battleAction { get; }
        bool isNeedBigView { get; }

        [CanBeNull] IAnimation CreateAnimationOnSource();
        [CanBeNull] IAnimation CreateAnimationOnTarget();
        [CanBeNull] IAnimation CreateKickEffect();
        [CanBeNull] IAnimation CreatePrecedingAnimation();
        /// <summary>
        /// Separate from the Create methods, so final values are applied by an explicit call.
        /// </summary>
        void ApplyFinalValues();
        [CanBeNull] Transform GetTargetTransform();
    }
}
