/*
 * Collects the card animations of one batch and composes them into playable sequences.
 * BuildAnimation first plays every preceding animation in parallel. It then plays the source
 * animation of the first card animation that has a source, alongside the batch's target
 * animations. A card animation's CreateAnimationOnSource may set targetAnimationsFiredExternally
 * while BuildAnimation runs, so the target animations play at the attack's impact instead of here.
 * ApplyFinalValues forwards to each appended animation.
 */
namespace UI.Battle.CardAnimations
{
    using System.Collections.Generic;
    using System.Linq;
    using M3.Animations;
    using Model;
    using UI.Battle.VisualModel;
    using UnityEngine;

    public sealed class BatchOfAnimations
    {
        /// <summary>
        /// Kept in append order; that order decides which animation supplies the source animation
        /// and the order of children in each parallel group.
        /// </summary>
        private readonly List<ICardAnimation> _cardAnimations = new List<ICardAnimation>();

        public BatchOfAnimations(int batch, long playerId)
        {
            this.batch = batch;
            this.playerId = playerId;
        }

        public int batch { get; private set; }
        public long playerId { get; private set; }
        public bool penetrationEffectIsSet { get; set; }
        public bool targetAnimationsFiredExternally { get; set; }

        public void Append(ICardAnimation cardAnimation)
        {
            _cardAnimations.Add(cardAnimation);
        }

        public bool ContainsAnimationOfType<T>()
            where T : ICardAnimation
        {
            return _cardAnimations.Any(x => x is T);
        }

        public IAnimation BuildAnimation()
        {
            var result = new AnimationsPlayedOneByOne();

            var preceding = result.AppendParallel();
            foreach (var cardAnimation in _cardAnimations)
            {
                var animation = cardAnimation.CreatePrecedingAnimation();
                if (animation != null)
                {
                    preceding.AddAnimation(animation);
                }
            }

            // The source animation is built before targetAnimationsFiredExternally is read below,
            // so a flag set during CreateAnimationOnSource already takes effect in this same call.
            var simultaneous = result.AppendParallel();
            var source = GetSource();
            if (source != null)
            {
                var animation = source.CreateAnimationOnSource();
                if (animation != null)
                {
                    simultaneous.AddAnimation(animation);
                }
            }

            if (!targetAnimationsFiredExternally)
            {
                simultaneous.AddAnimation(BuildTargetAnimations());
            }

            return result;
        }

        public void ApplyFinalValues()
        {
            _cardAnimations.ForEach(x => x.ApplyFinalValues());
        }

        public IEnumerable<Transform> GetTargetsTransforms()
        {
            return _cardAnimations
                .Select(x => x.GetTargetTransform())
                .Where(x => x != null);
        }

        public IEnumerable<UIBoardItem> GetTargetItems()
        {
            return _cardAnimations
                .Select(x => x.target)
                .Where(x => x != null);
        }

        /// <summary>
        /// Counts card animations whose target transform is non-null; two animations on the same
        /// card count twice.
        /// </summary>
        public int GetCountOfTargets()
        {
            return GetTargetsTransforms().Count();
        }
        
        public IAnimation BuildTargetAnimations()
        {
            var result = new AnimationsPlayedParallel();

            foreach (var cardAnimation in _cardAnimations)
            {
                var animation = cardAnimation.CreateAnimationOnTarget();
                if (animation == null)
                {
                    continue;
                }

                result.AddAnimation(animation);
            }

            return result;
        }

        /// <summary>
        /// Unlike BuildTargetAnimations, this returns null rather than an empty group when no card
        /// animation yields a kick effect.
        /// </summary>
        public IAnimation BuildKickEffectAnimations()
        {
            AnimationsPlayedParallel result = null;

            foreach (var cardAnimation in _cardAnimations)
            {
                var animation = cardAnimation.CreateKickEffect();
                if (animation == null)
                {
                    continue;
                }

                if (result == null)
                {
                    result = new AnimationsPlayedParallel();
                }

                result.AddAnimation(animation);
            }

            return result;
        }

        public bool isNeedBigView
        {
            get { return _cardAnimations.Any(x => x.isNeedBigView); }
        }

        /// <summary>
        /// Grouping by source and taking each group's first item keeps order, so this is simply the
        /// first animation with a non-null source. For A without a source, B on X and C on Y, it
        /// returns B, and C's source animation is never built.
        /// </summary>
        private ICardAnimation GetSource()
        {
            return _cardAnimations
                .Where(c => c.source != null)
                .GroupBy(c => c.source)
                .Select(x => x.First())
                .FirstOrDefault();
        }
    }
}
