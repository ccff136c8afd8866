/*
 * Shows a storm field, then strikes each target in list order. For each strike the lightning
 * object moves onto the target and appears, the target's hit-and-hp animation is added, and the
 * lightning hides after _lightningDuration. The field turns off after _postPlayDuration.
 */
using System.Collections.Generic;
using AnimationSystem;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class StormCloudSpellAnimation : SpellAnimationAbstract
    {
        [SerializeField]
        protected float _stormDuration;

        [SerializeField]
        protected float _lightningDuration;

        [SerializeField]
        protected float _postPlayDuration;

        [SerializeField]
        protected GameObject _effectObject;

        [SerializeField]
        protected GameObject _field;

        protected override IAnimation BuildAnimation(Transform source, List<UIBoardItem> targets, IAnimationParameters parameters)
        {
            var mainSequence = new AnimationsPlayedOneByOne();
            mainSequence.AppendAction(() => _field.SetActive(true));
            mainSequence.AppendWaitForSeconds(_stormDuration);

            foreach (var target in targets)
            {
                // Null targets are skipped, and with no effect object no target is struck at all.
                if (target != null && _effectObject)
                {
                    // The position is read while building, so a target that moves before playback
                    // is struck at its old place; the copy gives each closure its own value.
                    var position = target.view.transform.position;
                    mainSequence.AppendAction(() => _effectObject.transform.position = position);
                    mainSequence.AppendAction(() => _effectObject.SetActive(true));
                    mainSequence.AddAnimation(target.view.GetActionsPlayer().HitAndSubstractHp());
                    mainSequence.AppendWaitForSeconds(_lightningDuration);
                    mainSequence.AppendAction(() => _effectObject.SetActive(false));
                }
            }

            mainSequence.AppendWaitForSeconds(_postPlayDuration);
            mainSequence.AppendAction(() => _field.SetActive(false));

            return mainSequence;
        }
    }
}
