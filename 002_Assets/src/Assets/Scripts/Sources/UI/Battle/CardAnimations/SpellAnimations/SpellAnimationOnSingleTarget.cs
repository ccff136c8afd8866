/*
 * Works like SpellAnimationSimple, but first moves the effect object onto the first target's
 * position when the animation is built. With no target or no effect object, the effect object
 * stays where it already was.
 */
using System.Collections.Generic;
using System.Linq;
using AnimationSystem;
using M3.Animations;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class SpellAnimationOnSingleTarget : SpellAnimationSimple
    {
        protected override IAnimation BuildAnimation(Transform source, List<UIBoardItem> targets, IAnimationParameters parameters)
        {
            var target = targets.FirstOrDefault();
            if (target != null && _effectObject)
            {
                _effectObject.transform.position = target.view.transform.position;
            }

            return base.BuildAnimation(source, targets, parameters);
        }
    }
}
