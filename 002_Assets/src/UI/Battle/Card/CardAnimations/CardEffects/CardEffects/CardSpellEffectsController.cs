/*
 * Tracks which spell effects are shown on one card and builds or plays the animations that add,
 * show and remove them. _applyedEffects holds the types currently treated as shown. _pendedEffects
 * holds wrapped animations whose bookkeeping step has not run yet, so they can still be cancelled.
 * UpdateEffects compares the card's effect list with the recorded set for each continuous effect
 * type, then appends or removes as needed. Played animations go to an AnimationPlayer component
 * that is added on demand. Every enable replays the auras of the recorded types.
 */
using AnimationSystem;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using M3.Components;
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI.Battle.CardAnimations.CardEffects
{
    [UsedImplicitly]
    public class CardSpellEffectsController : MonoBehaviour
    {
        /// <summary>
        /// Searched one by one by type, and the first matching entry wins, so later duplicates are
        /// ignored.
        /// </summary>
        [SerializeField] protected CardSpellEffect[] _spellEffects;

        /// <summary>
        /// Types recorded as present on the card. The guards below turn appending a recorded type,
        /// or removing an unrecorded one, into an EmptyAnimation.
        /// </summary>
        private readonly HashSet<EffectTypes> _applyedEffects = new HashSet<EffectTypes>();

        private readonly HashSet<SpellEffectAnimationWithCancel> _pendedEffects = new HashSet<SpellEffectAnimationWithCancel>();

        /// <summary>
        /// Fallback entry used by GetEffect when no entry matches the requested type; None turns
        /// the fallback off.
        /// </summary>
        [SerializeField] protected EffectTypes _defaultEffectType;
        
        private CardSpellEffect GetEffect(EffectTypes spellType)
        {
            // If a type has no entry and _defaultEffectType is set, the default's entry is
            // returned; if that entry is missing too, the result is null.
            var effect = _spellEffects.FirstOrDefault(x => x.cardSpellType == spellType);
            if (effect == null && _defaultEffectType != EffectTypes.None)
                return _spellEffects.FirstOrDefault(x => x.cardSpellType == _defaultEffectType);
            return effect;
        }

        [NotNull]
        public IAnimation CreateAppendSpellEffectAnimation(EffectTypes spellType, IAnimationParameters parameters)
        {
            if (_applyedEffects.Contains(spellType))
                return new EmptyAnimation();

            var effect = GetEffect(spellType);
            if (effect == null)
            {
                Log.ErrorWitoutStack("CardSpellEffect not set: {0}", spellType);
                return new EmptyAnimation();
            }

            // The result is wrapped so that a cancel can drop the inner animation before it
            // starts. It is registered now, so it can be cancelled even if it never plays.
            var spell = new SpellEffectAnimationWithCancel(spellType);
            _pendedEffects.Add(spell);            
            
            var anim = new AnimationsPlayedParallel();

            // Momentary effects are never recorded. Long-lasting ones are recorded only when this
            // action runs, not when the animation is built, so two calls made before playback both
            // pass the Contains check.
            if (effect.isLongLastingEffect)
                anim.AppendAction(() => _applyedEffects.Add(spellType));

            // Runs inside the animation, so once it has played the wrapper leaves the pending set
            // and later cancels skip it.
            anim.AppendAction(() => _pendedEffects.Remove(spell));

            anim.AddAnimation(effect.CreateApplyAnimationWithAura(parameters));

            spell.SetAnimation(anim);

            return spell;
        }

        [NotNull]
        public IAnimation CreateShowSpellAuraAnimation(EffectTypes spellType, IAnimationParameters parameters)
        {
            if (_applyedEffects.Contains(spellType))
                return new EmptyAnimation();

            var effect = GetEffect(spellType);
            if (effect == null)
            {
                Log.ErrorWitoutStack("CardSpellEffect not set: {0}", spellType);
                return new EmptyAnimation();
            }

            var spell = new SpellEffectAnimationWithCancel(spellType);
            _pendedEffects.Add(spell);

            var anim = new AnimationsPlayedParallel();

            if (effect.isLongLastingEffect)
                anim.AppendAction(() => _applyedEffects.Add(spellType));

            anim.AppendAction(() => _pendedEffects.Remove(spell));

            anim.AddAnimation(effect.CreateAuraAnimation(parameters));

            spell.SetAnimation(anim);

            return spell;
        }

        [NotNull]
        public IAnimation CreateRemoveSpellEffectAnimation(EffectTypes spellType, IAnimationParameters parameters)
        {
            if (!_applyedEffects.Contains(spellType))
                return new EmptyAnimation();

            var effect = GetEffect(spellType);

            var anim = new AnimationsPlayedParallel();

            // The record is cleared only when the animation runs. If no CardSpellEffect is
            // configured, the remove visuals are skipped but the record is still cleared.
            anim.AppendAction(() => _applyedEffects.Remove(spellType));

            if (effect != null)
                anim.AddAnimation(effect.CreateRemoveAnimation(parameters));

            return anim;
        }

        public void RemoveSpellEffect(EffectTypes spellType, IAnimationParameters parameters)
        {
            var anim = CreateRemoveSpellEffectAnimation(spellType, parameters);
            PlayAnimation(anim);
        }

        public void AppendSpellEffect(EffectTypes spellType, IAnimationParameters parameters)
        {
            // Uses the aura-only animation, not the apply-with-aura one.
            var anim = CreateShowSpellAuraAnimation(spellType, parameters);
            PlayAnimation(anim);
        }

        public void RemoveSpellEffectImmediate(EffectTypes spellType, IAnimationParameters parameters)
        {
            // Cancels unstarted add animations of this type, so their queued actions cannot record
            // the type again after this removal.
            _pendedEffects.Where(x => x.spellType == spellType).ForEach(x => x.CancelAnimation());
            
            RemoveSpellEffect(spellType, parameters);
            // Clears the record now, because the queued remove animation clears it only when that
            // animation plays.
            _applyedEffects.Remove(spellType);
        }

        public void UpdateEffects(IEffect[] effects, IAnimationParameters parameters)
        {
            if (effects == null)
                return;

            // Only types listed in ContinousBattleEffects.ContinousEffects are checked, and any
            // other type in effects is ignored. A null list changes nothing.
            ContinousBattleEffects.ContinousEffects.ForEach(effectToTest => { CheckEffectAndApplyOrRemove(effects, effectToTest, parameters); });
        }

        private void CheckEffectAndApplyOrRemove(IEnumerable<IEffect> effects, EffectTypes effectToTest, IAnimationParameters parameters)
        {
            if (effectToTest == EffectTypes.None)
                return;

            var contains = effects.Any(x => x.type == effectToTest);

            var contaisApplyed = _applyedEffects.Contains(effectToTest);

            // For example, if the card has Poison and Poison is recorded, nothing happens. If the
            // card lacks Poison but it is recorded, it is removed immediately. If the card has it
            // but it is not recorded, the aura is appended.
            if (contains == contaisApplyed)
                return;

            if (contains)
            {
                AppendSpellEffect(effectToTest, parameters);
                // Recorded at once rather than waiting for the animation's action, so a second
                // UpdateEffects call before playback does not queue another aura.
                _applyedEffects.Add(effectToTest);
            }
            else
            {
                RemoveSpellEffectImmediate(effectToTest, parameters);
            }
        }

        private void PlayAnimation([NotNull] IAnimation anim)
        {
            if (anim == null)
                throw new ArgumentNullException(nameof(anim));

            // The player component is created on first use and reused afterwards; each animation
            // is queued on it.
            var player = this.GetOrAddComponent<AnimationPlayer>();

            player.AddAnimation(anim);
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            RestoreAddedEffects();
        }

        private void RestoreAddedEffects()
        {
            // All recorded types with a configured effect replay their aura together, with
            // parameters built from null. When the set is empty, an empty group is queued.
            var restore = new AnimationsPlayedParallel();

            _applyedEffects.Select(GetEffect).Where(x => x != null).ForEach(x =>
                restore.AddAnimation(x.CreateAuraAnimation(new AnimationParameters(null))));

            PlayAnimation(restore);
        }
        
        private void CancelAllPendedEffects()
        {
            _pendedEffects.ForEach(x => x.CancelAnimation());
            _pendedEffects.Clear();
        }

        public void RemoveApplyedEffects(IAnimationParameters parameters)
        {
            // Pending additions are cancelled first, so none of them can record a type again after
            // the clear below.
            CancelAllPendedEffects();
            
            // Each remove animation clears its entry only inside a queued action, so the set is
            // not modified while this loop enumerates it; it is then cleared at once.
            _applyedEffects.ForEach(x => RemoveSpellEffect(x, parameters));
            _applyedEffects.Clear();
        }

        public void PlayEffect(EffectTypes spellType)
        {
            // Looks up the type directly, with no default fallback and no change to the record. An
            // unknown type does nothing, and the controller itself is passed as the parameters.
            var effect = _spellEffects.FirstOrDefault(x => x.cardSpellType == spellType);

            if (effect == null)
                return;

            PlayAnimation(effect.CreateApplyAnimation(new AnimationParameters(this)));
        }
    }

    /// <summary>
    /// One-shot wrapper that holds an inner animation set once and hands it over on Play.
    /// CancelAnimation drops the inner animation only before Play; after that the running animation
    /// is unaffected. A second Play finds nothing and clears _playedAnimation, so inProgress
    /// becomes false.
    /// </summary>
    internal class SpellEffectAnimationWithCancel : IAnimation
    {
        public SpellEffectAnimationWithCancel(EffectTypes spellType)
        {
            this.spellType = spellType;
        }

        public EffectTypes spellType { get; private set; }

        public void SetAnimation([NotNull] IAnimation animation)
        {
            if (animation == null)
                throw new ArgumentNullException(nameof(animation));

            // A second call throws, so each wrapper carries exactly one animation.
            if (_animation != null)
                throw new InvalidOperationException("Trying to reset animation");

            _animation = animation;
        }

        private IAnimation _animation;

        private IAnimation _playedAnimation;

        public void Play()
        {
            _playedAnimation = _animation;
            _animation = null;
            _playedAnimation?.Play();
        }

        /// <summary>
        /// False before Play and after a cancelled wrapper is played, because _playedAnimation is
        /// then null.
        /// </summary>
        public bool inProgress => _playedAnimation != null && _playedAnimation.inProgress;

        public void CancelAnimation()
        {
            _animation = null;
        }
    }
}
