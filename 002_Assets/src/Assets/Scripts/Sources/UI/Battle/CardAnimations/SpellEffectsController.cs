/*
 * Picks a spell animation by asking each entry of SpellAnimations in array order and returning the
 * first non-null result.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.CardAnimations.SpellEffects;
using UI.Battle.VisualModel;
using UnityEngine;

namespace UI.Battle.CardAnimations
{
    public class SpellEffectsController : MonoBehaviour
    {
        public SpellAnimationAbstract[] SpellAnimations;

        /// <summary>
        /// Return animation or null if no suitable spell animation 
        /// </summary>
        public IAnimation CreateSpellAnimation(SpellEffectInfo effectInfo, List<UIBoardItem> targets)
        {
            // Select is lazy, so entries after the first match are never asked and their
            // build-time side effects do not run; an empty array yields null.
            return SpellAnimations
                .Select(spellAnimation => spellAnimation.BuildAnimation(effectInfo, targets))
                .FirstOrDefault(result => result != null);
        }
    }
}
