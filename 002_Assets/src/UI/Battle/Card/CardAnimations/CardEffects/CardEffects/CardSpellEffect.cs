/*
 * Ties one effect type to a CardEffect, an optional sound event and a momentary or long-lasting
 * flag, and builds the animations the controller plays for that effect. The two apply variants put
 * the sound trigger and CardEffect's apply animation into one AnimationsPlayedParallel group, and
 * the second variant also adds the aura animation. The aura and remove methods return CardEffect's
 * animations unchanged.
 */
using AnimationSystem;
using JetBrains.Annotations;
using M3.Animations;
using Model;

namespace UI.Battle.CardAnimations.CardEffects
{
    public class CardSpellEffect : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] protected EffectTypes _type;

        /// <summary>
        /// Must be assigned in the inspector, because every Create method dereferences it without a
        /// check.
        /// </summary>
        [UnityEngine.SerializeField] protected CardEffect _cardEffect;

        [UnityEngine.SerializeField] protected Audio.EAudioEventTag _eventAudio;

        [UnityEngine.SerializeField] protected bool _isMomentaryEffect;

        public bool isMomentaryEffect => _isMomentaryEffect;

        /// <summary>
        /// Simply the inverse of the momentary flag. The controller records only long-lasting
        /// effects as applied, so momentary ones can be triggered again at any time.
        /// </summary>
        public bool isLongLastingEffect => !isMomentaryEffect;
        
        private void PlaySound()
        {
            // None means the effect has no sound, so no event is sent.
            if (_eventAudio == Audio.EAudioEventTag.None)
                return;

            Audio.M3AudioController.PlayEvent(_eventAudio);
        }

        public EffectTypes cardSpellType => _type;

        [NotNull]
        public IAnimation CreateApplyAnimation(IAnimationParameters parameters)
        {
            var res = new AnimationsPlayedParallel();
            
            res.AppendAction(PlaySound);
            
            res.AddAnimation(_cardEffect.CreateApplyAnimation(parameters));

            return res;
        }

        [NotNull]
        public IAnimation CreateApplyAnimationWithAura(IAnimationParameters parameters)
        {
            // Builds the same group as CreateApplyAnimation and adds the aura animation to it.
            // Here the sound action is appended after the apply animation rather than before it.
            var res = new AnimationsPlayedParallel();

            res.AddAnimation(_cardEffect.CreateApplyAnimation(parameters));

            res.AppendAction(PlaySound);

            res.AddAnimation(_cardEffect.CreateMagicalAuraAnimation(parameters));

            return res;
        }

        [NotNull]
        public IAnimation CreateAuraAnimation(IAnimationParameters parameters)
        {
            return _cardEffect.CreateMagicalAuraAnimation(parameters);
        }

        [NotNull]
        public IAnimation CreateRemoveAnimation(IAnimationParameters parameters)
        {
            return _cardEffect.CreateRemoveAnimation(parameters);
        }
    }
}
