/*
 * Base for per-card spell animations. Awake runs the OnLoad hook. The public BuildAnimation
 * returns null unless the effect's card code equals the serialized _cardCodeName. On a match it
 * wraps the info in AnimationParameters and calls the subclass builder with the source transform
 * and the targets.
 */
using System.Collections.Generic;
using AnimationSystem;
using M3.Animations;
using UI.Battle.CardAnimations.SpellEffects;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public abstract class SpellAnimationAbstract : MonoBehaviour
    {
        [SerializeField]
        protected string _cardCodeName;

        protected void Awake()
        {
            OnLoad();
        }

        protected virtual void OnLoad()
        {
        }

        public IAnimation BuildAnimation(SpellEffectInfo effectInfo, List<UIBoardItem> targets)
        {
            if (effectInfo.cardCode != _cardCodeName)
            {
                return null;
            }
            var renderer = new AnimationParameters(effectInfo);
            return BuildAnimation(effectInfo.source, targets, renderer);
        }

        protected abstract IAnimation BuildAnimation(Transform source, List<UIBoardItem> targets, IAnimationParameters parameters);
    }
}
