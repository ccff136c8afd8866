/*
 * Holds three inspector-set lists of animation builders (apply, continuous aura and remove) and
 * turns a list into a single animation using the caller's parameters. Builders in a list play one
 * after another in array order. An empty or unset list yields an EmptyAnimation, so the three
 * public methods never return null.
 */
using AnimationSystem;
using JetBrains.Annotations;
using M3.Animations;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Battle.CardAnimations.CardEffects
{
    [UsedImplicitly]
    public class CardEffect : MonoBehaviour
    {
        [SerializeField] protected AnimationBuilder[] _apply;

        [SerializeField] protected AnimationBuilder[] _continousMagicalAura;

        [SerializeField] protected AnimationBuilder[] _remove;

        [NotNull]
        private static IAnimation Create(ICollection<AnimationBuilder> anims, IAnimationParameters parameters)
        {
            if (anims.IsNullOrEmpty())
                return new EmptyAnimation();

            var result = new AnimationsPlayedOneByOne();
            // Each builder is called again on every request, so every call produces fresh
            // animation objects. A null entry in the array would throw here.
            anims.ForEach(x => result.AddAnimation(x.CreateAnimation(parameters)));
            return result;
        }

        [NotNull]
        public IAnimation CreateApplyAnimation(IAnimationParameters parameters)
        {
            return Create(_apply, parameters);
        }

        [NotNull]
        public IAnimation CreateMagicalAuraAnimation(IAnimationParameters parameters)
        {
            return Create(_continousMagicalAura, parameters);
        }

        [NotNull]
        public IAnimation CreateRemoveAnimation(IAnimationParameters parameters)
        {
            return Create(_remove, parameters);
        }
    }
}
