/*
 * Drives the visual state of one battle card: it turns hits, heals, poison ticks, mana changes and
 * status effects into IAnimation objects or immediate changes, all routed through a single
 * CardSpellEffectsController. Most builders return a sequence (AnimationsPlayedOneByOne) or a
 * parallel group (AnimationsPlayedParallel) that pairs a spell-effect animation with an action
 * that updates a label and spawns coloured flying text. For those builders, labels change only
 * when the caller plays the returned animation. Persistent effects are appended to or removed from
 * the controller directly, and a card's death ends in a reset that clears applied effects and
 * switches the card off. _animationBasedHealth lets HitAndSubstractHp run ahead of the model, so
 * later Hit calls that report the same health play nothing.
 */
using System;
using AnimationSystem;
using NorleTia;
using JetBrains.Annotations;
using M3.Animations;
using Model;
using Model.Impl.BattleEventArgs;
using UI.Battle.CardAnimations;
using UI.Battle.CardAnimations.CardEffects;
using UI.Helpers;
using UnityEngine;
using EAudioEventTag = Audio.EAudioEventTag;
using M3AudioController = Audio.M3AudioController;

namespace UI.Battle.UnitCard {
    public class UnitCardEffectsController : UnitCardElement {
        [SerializeField]
        protected UnitHealthValue _healthValue;

        [SerializeField]
        protected UnitMainAbilityValue _mainAbilityValue;

        [CanBeNull]
        [SerializeField]
        protected ManaAddEffect _manaAddEffect;

        [SerializeField]
        protected UnitManaValue _manaValue;

        /// <summary>
        /// Optional overrides for where flying text appears; each origin property below falls back
        /// to a label and then to the card itself when its override is unassigned.
        /// </summary>
        [SerializeField]
        protected Transform _overrideFlyingTextOrigin;

        [SerializeField]
        protected Transform _overrideHpFlyingTextOrigin;

        [SerializeField]
        protected Transform _overrideManaFlyingTextOrigin;

        [SerializeField]
        protected CardSpellEffectsController _spellEffectsController;

        /// <summary>
        /// Health predicted by HitAndSubstractHp; while it is non-null, Hit returns empty
        /// animations, and it is cleared once Hit reports the same health.
        /// </summary>
        private int? _animationBasedHealth;

        [NotNull]
        public CardSpellEffectsController spellEffectsController {
            // Every effect method goes through this getter, so a card without an assigned
            // controller throws InvalidOperationException on its first effect call rather than
            // failing later on null.
            get {
                if (_spellEffectsController == null) {
                    throw new InvalidOperationException("Spell effects controller not set");
                }
                return _spellEffectsController;
            }
        }

        /// <summary>
        /// General fallback origin for all flying text: the override if assigned, else the card's
        /// own transform.
        /// </summary>
        private Transform flyingTextOrigin {
            get { return _overrideFlyingTextOrigin ? _overrideFlyingTextOrigin : transform; }
        }

        /// <summary>
        /// Health text starts from the health override, then the health label, then the general
        /// origin.
        /// </summary>
        private Transform flyingTextHealthOrigin {
            get {
                if (_overrideHpFlyingTextOrigin) {
                    return _overrideHpFlyingTextOrigin;
                }
                if (_healthValue && _healthValue.Label) {
                    return _healthValue.Label.transform;
                }
                return flyingTextOrigin;
            }
        }

        /// <summary>
        /// Main ability text has no dedicated override: it uses the ability label if present,
        /// otherwise the general origin.
        /// </summary>
        private Transform flyingTextMainAbilityOrigin {
            get {
                if (_mainAbilityValue && _mainAbilityValue.Label) {
                    return _mainAbilityValue.Label.transform;
                }
                return flyingTextOrigin;
            }
        }

        /// <summary>
        /// Mana text starts from the mana override, then the mana label, then the general origin.
        /// </summary>
        public Transform flyingTextManaOrigin {
            get {
                if (_overrideManaFlyingTextOrigin) {
                    return _overrideManaFlyingTextOrigin;
                }
                if (_manaValue && _manaValue.Label) {
                    return _manaValue.Label.transform;
                }
                return flyingTextOrigin;
            }
        }

        /// <summary>
        /// Returns null when no ManaAddEffect is assigned, so callers must handle a missing
        /// animation; the decrease variant below passes the card's transform and the given
        /// transform in swapped positions.
        /// </summary>
        [CanBeNull]
        public IAnimation CreateManaAddFlyEffect(Transform target) {
            return _manaAddEffect == null ? null : new ManaMovementAnimation(_manaAddEffect, target, transform);
        }

        [CanBeNull]
        public IAnimation CreateManaDecreaseEffect(Transform source) {
            return _manaAddEffect == null ? null : new ManaMovementAnimation(_manaAddEffect, transform, source);
        }

        /// <summary>
        /// Applies the card's effect list; a null list leaves the current effects untouched (see
        /// UpdateEffects).
        /// </summary>
        public override void Setup(UnitCardData cardInfo) {
            UpdateEffects(cardInfo.effects);
        }

        /// <summary>
        /// Order matters: applied effects are removed and Reset is played before Show is appended
        /// or removed, so the card always starts from a cleared effect state.
        /// </summary>
        public void ResetCardAndSwitchOn() {
            ResetCardEffects();
            spellEffectsController.PlayEffect(EffectTypes.Reset);
            SwitchOn();
        }

        public void ResetCardAndSwitchOff() {
            ResetCardEffects();
            spellEffectsController.PlayEffect(EffectTypes.Reset);
            SwitchOff();
        }

        /// <summary>
        /// Show is appended as a spell effect; SwitchOff removes it with RemoveSpellEffectImmediate
        /// rather than RemoveSpellEffect.
        /// </summary>
        public void SwitchOn() {
            spellEffectsController.AppendSpellEffect(EffectTypes.Show, new AnimationParameters(this));
        }

        public void SwitchOff() {
            spellEffectsController.RemoveSpellEffectImmediate(EffectTypes.Show, new AnimationParameters(this));
        }

        /// <summary>
        /// Death sequence without a health update or flying text: the FinalDamage animation plays
        /// to its end, then the card is reset and switched off. PoisonProgress uses it when health
        /// reaches zero.
        /// </summary>
        public IAnimation BuildDestroy() {
            var result = new AnimationsPlayedOneByOne();
            result.AddAnimation(BuildCardAnimation(EffectTypes.FinalDamage));
            result.AppendAction(ResetCardAndSwitchOff);
            return result;
        }

        /// <summary>
        /// Skips hits already shown by HitAndSubstractHp. Example: the label shows 5 and two
        /// HitAndSubstractHp calls predict 4, then 3; Hit(4, 1) returns an empty sequence and keeps
        /// tracking, Hit(3, 1) returns an empty sequence and clears it, and the next Hit animates
        /// normally.
        /// </summary>
        public IAnimation Hit(int newHealth, int hitValue) {
            if (_animationBasedHealth != null) {
                if (newHealth == _animationBasedHealth.Value) {
                    _animationBasedHealth = null;
                }

                return new AnimationsPlayedOneByOne();
            }

            // The normal path passes waitForEndOfAnim true, so no playWitoutDelay parameter is
            // added.
            return HitInternal(newHealth, hitValue, true);
        }

        /// <summary>
        /// Predicts one point of damage locally, starting from the number shown on the health
        /// label; int.Parse throws FormatException if that label holds non-numeric text. Repeated
        /// calls keep subtracting 1 from the prediction, not from the label.
        /// </summary>
        public IAnimation HitAndSubstractHp() {
            if (_animationBasedHealth == null) {
                _animationBasedHealth = int.Parse(_healthValue.Label.text);
                _animationBasedHealth = _animationBasedHealth - 1;
            } else {
                _animationBasedHealth = _animationBasedHealth - 1;
            }

            NorleTia.Log.Warning("[UnitCardEffectController] HitAndSubstract CurrentHealth: " + _healthValue.Label.text + " Health to set: " + _animationBasedHealth.Value);
            // Plays without the end-of-animation wait and reports a hit value of 1.
            return HitInternal(_animationBasedHealth.Value, 1, false);
        }

        /// <summary>
        /// These setters change the label immediately and do nothing when the matching value
        /// component is not assigned.
        /// </summary>
        public void SetHealth(int newHealth) {
            if (!_healthValue) {
                return;
            }
            _healthValue.Setup(newHealth);
        }

        public void SetMaxHealth(int maxHealth) {
        }

        public void SetMainAbilityValue(int newAttack) {
            if (!_mainAbilityValue) {
                return;
            }
            _mainAbilityValue.Setup(newAttack);
        }

        /// <summary>
        /// Each status has an ...Apply builder that returns the one-shot animation and an ...On
        /// method that appends the persistent effect; only stun has an Off counterpart, which uses
        /// RemoveSpellEffect.
        /// </summary>
        public IAnimation StunApply() {
            return BuildCardEffectAnimation(EffectTypes.Stun);
        }

        public void StunOn() {
            AddCardEffect(EffectTypes.Stun);
        }

        public void StunOff() {
            RemoveCardeffect(EffectTypes.Stun);
        }

        public IAnimation PoisonApply() {
            return BuildCardEffectAnimation(EffectTypes.Poison);
        }

        public void PoisonOn() {
            AddCardEffect(EffectTypes.Poison);
        }

        public IAnimation HideApply() {
            return BuildCardEffectAnimation(EffectTypes.Hide);
        }

        public void HideOn() {
            AddCardEffect(EffectTypes.Hide);
        }

        public IAnimation ArmorApply() {
            return BuildCardEffectAnimation(EffectTypes.Shield);
        }

        public void ArmorOn() {
            AddCardEffect(EffectTypes.Shield);
        }

        public IAnimation ShieldHolyApply() {
            return BuildCardEffectAnimation(EffectTypes.ShieldHoly);
        }

        public void ShieldHolyOn() {
            AddCardEffect(EffectTypes.ShieldHoly);
        }

        /// <summary>
        /// Appends the generic Buff effect without returning an animation.
        /// </summary>
        public void Match3MoreOthersIgnoreApply() {
            AddCardEffect(EffectTypes.Buff);
        }

        /// <summary>
        /// Poison tick: at zero or below, the card plays the destroy sequence instead and shows no
        /// damage text. Otherwise the steps run one by one: red "-delta" text, then the label
        /// update, then the Poison animation.
        /// </summary>
        public IAnimation PoisonProgress(int newHealth, int deltaHealth) {
            if (newHealth <= 0) {
                return BuildDestroy();
            }
            var result = new AnimationsPlayedOneByOne();

            result.AppendAction(() => { FlyingText.StartEffect(flyingTextHealthOrigin, "-" + deltaHealth, Color.red); });
            result.AppendAction(() => { SetHealth(newHealth); });
            result.AddAnimation(BuildCardEffectAnimation(EffectTypes.Poison));
            return result;
        }

        public void VeteranOn() {
            AddCardEffect(EffectTypes.Veteran);
        }

        public void VeteranShoulderStrapOn() {
            AddCardEffect(EffectTypes.VeteranShoulderStrap);
        }

        public IAnimation VeteranApply() {
            return BuildCardEffectAnimation(EffectTypes.Veteran);
        }

        /// <summary>
        /// The label update and flying text run in parallel with the AddMana animation. The sign
        /// comes from the number itself: delta 3 shows "+3" in white, delta -2 shows "-2" in red,
        /// and delta 0 shows "0" in red.
        /// </summary>
        public IAnimation ManaAdd(int mana, int delta) {
            var result = new AnimationsPlayedParallel();
            result.AppendAction(() => {
                _manaValue.SetupWithMana(mana);
                FlyingText.StartEffect(flyingTextManaOrigin, string.Format("{0}{1}", delta > 0 ? "+" : string.Empty, delta), delta > 0 ? Color.white : Color.red);
            });
            result.AddAnimation(BuildCardAnimation(EffectTypes.AddMana));
            return result;
        }

        /// <summary>
        /// Always shows "+" before deltaHealth in green and updates the health label alongside the
        /// Heal animation.
        /// </summary>
        public IAnimation Heal(int health, int deltaHealth) {
            var result = new AnimationsPlayedParallel();
            result.AppendAction(() => {
                SetHealth(health);
                FlyingText.StartEffect(flyingTextHealthOrigin, "+" + deltaHealth, Color.green);
            });
            result.AddAnimation(BuildCardAnimation(EffectTypes.Heal));
            return result;
        }

        public IAnimation Attacker() {
            return BuildCardAnimation(EffectTypes.Attacker);
        }

        public IAnimation Healer() {
            return BuildCardAnimation(EffectTypes.Healer);
        }

        /// <summary>
        /// Defaults to parameters bound to this card; HitInternal passes its own parameter set to
        /// control the play delay.
        /// </summary>
        [NotNull]
        private IAnimation BuildCardAnimation(EffectTypes actionType, AnimationParameters parameters = null) {
            if (parameters == null) {
                parameters = new AnimationParameters(this);
            }
            return spellEffectsController.CreateAppendSpellEffectAnimation(actionType, parameters);
        }

        private void PlayCardAnimation(EffectTypes actionType) {
            spellEffectsController.PlayEffect(actionType);
        }

        /// <summary>
        /// Toggles the Hint effect; hiding removes it immediately.
        /// </summary>
        public void ShowHint(bool show) {
            if (show) {
                spellEffectsController.AppendSpellEffect(EffectTypes.Hint, new AnimationParameters(this));
            } else {
                spellEffectsController.RemoveSpellEffectImmediate(EffectTypes.Hint, new AnimationParameters(this));
            }
        }

        public void HideSelection() {
            spellEffectsController.RemoveSpellEffectImmediate(EffectTypes.Selection, new AnimationParameters(this));
        }

        /// <summary>
        /// Plays any effect type directly, without building an animation; the debug flying-text
        /// helpers below likewise show yellow text at their respective origins.
        /// </summary>
        public void PlayActionDebugOnly(EffectTypes actionType) {
            PlayCardAnimation(actionType);
        }

        public void ShowSelection() {
            spellEffectsController.AppendSpellEffect(EffectTypes.Selection, new AnimationParameters(this));
        }

        public void EngageOn() {
            spellEffectsController.AppendSpellEffect(EffectTypes.Engage, new AnimationParameters(this));
        }

        public void EngageOff() {
            spellEffectsController.RemoveSpellEffectImmediate(EffectTypes.Engage, new AnimationParameters(this));
        }

        public void ShowSelectionBlocked() {
            spellEffectsController.AppendSpellEffect(EffectTypes.SelectionBlocked, new AnimationParameters(this));
        }

        public void HideSelectionBlocked() {
            spellEffectsController.RemoveSpellEffectImmediate(EffectTypes.SelectionBlocked, new AnimationParameters(this));
        }

        /// <summary>
        /// A null array is ignored and existing effects are kept, while an empty array is still
        /// passed on to the controller.
        /// </summary>
        public void UpdateEffects(IEffect[] effects) {
            if (effects == null) {
                return;
            }
            spellEffectsController.UpdateEffects(effects, new AnimationParameters(this));
        }

        public void PlayFlyingTextHpDebugOnly(string hpValue) {
            FlyingText.StartEffect(flyingTextHealthOrigin, hpValue, Color.yellow);
        }

        public void PlayFlyingTextManaDebugOnly(string hpValue) {
            FlyingText.StartEffect(flyingTextManaOrigin, hpValue, Color.yellow);
        }

        public void PlayFlyingTextDebugOnly(string hpValue) {
            FlyingText.StartEffect(flyingTextOrigin, hpValue, Color.yellow);
        }

        /// <summary>
        /// Unlike the builders, this acts immediately. A positive delta shows green "+delta" and
        /// plays AmplifyAttack; a negative delta shows red text and plays WeakAttack; zero shows a
        /// red "0" and plays no effect.
        /// </summary>
        public void AmplifyOrWeakMainAbility(int newAttack, int deltaAttack) {
            SetMainAbilityValue(newAttack);
            FlyingText.StartEffect(flyingTextMainAbilityOrigin, (deltaAttack > 0 ? "+" : string.Empty) + deltaAttack, deltaAttack > 0 ? Color.green : Color.red);
            if (deltaAttack > 0) {
                PlayCardAnimation(EffectTypes.AmplifyAttack);
            } else if (deltaAttack < 0) {
                PlayCardAnimation(EffectTypes.WeakAttack);
            }
        }

        /// <summary>
        /// Shared hit builder. With waitForEndOfAnim false, the playWitoutDelay key is added to the
        /// parameters with a null value.
        /// </summary>
        private IAnimation HitInternal(int newHealth, int hitValue, bool waitForEndOfAnim) {
            var param = new AnimationParameters(null);
            if(!waitForEndOfAnim)
                param.AddParameter(AnimationParameters.ParamsKeys.playWitoutDelay.ToString(), null);
            // One action bundles the label update, the red damage text and the CardAttack sound,
            // so both branches below give the same feedback.
            Action hitAction = () => {
                SetHealth(newHealth);
                FlyingText.StartEffect(flyingTextHealthOrigin, "-" + hitValue, Color.red);
                M3AudioController.PlayEvent(EAudioEventTag.CardAttack);
            };

            // if card has health left - play hit anim
            if (newHealth > 0) {
                var hitResult = new AnimationsPlayedParallel();
                hitResult.AppendAction(hitAction);
                hitResult.AddAnimation(BuildCardAnimation(EffectTypes.Damage, param));
                return hitResult;
            }

            // if card is dead - play death anim, then reset and switch the card off
            var dieResult = new AnimationsPlayedOneByOne();
            // The hit feedback and the FinalDamage animation run together; only after both finish
            // is the card reset and switched off.
            var dieParallel = dieResult.AppendParallel();
            dieParallel.AppendAction(hitAction);
            dieParallel.AddAnimation(BuildCardAnimation(EffectTypes.FinalDamage, param));
            dieResult.AppendAction(ResetCardAndSwitchOff);
            return dieResult;
        }

        /// <summary>
        /// Asks the controller to remove the effects applied to this card.
        /// </summary>
        private void ResetCardEffects() {
            spellEffectsController.RemoveApplyedEffects(new AnimationParameters(this));
        }

        [NotNull]
        private IAnimation BuildCardEffectAnimation(EffectTypes action) {
            return spellEffectsController.CreateAppendSpellEffectAnimation(action, new AnimationParameters(this));
        }

        private void AddCardEffect(EffectTypes action) {
            spellEffectsController.AppendSpellEffect(action, new AnimationParameters(this));
        }

        private void RemoveCardeffect(EffectTypes action) {
            spellEffectsController.RemoveSpellEffect(action, new AnimationParameters(this));
        }

        /// <summary>
        /// Inspector debug buttons: reset effects, or push a single Stun effect, a single Poison
        /// effect, or an empty list through UpdateEffects.
        /// </summary>
        [InspectorButton]
        [UsedImplicitly]
        private void DbgResetEffects() {
            ResetCardEffects();
        }

        [InspectorButton]
        [UsedImplicitly]
        private void DbgAddStunEffect() {
            UpdateEffects(new IEffect[] { new Effect { type = EffectTypes.Stun } });
        }

        [InspectorButton]
        [UsedImplicitly]
        private void DbgAddPoisonEffect() {
            UpdateEffects(new IEffect[] { new Effect { type = EffectTypes.Poison } });
        }

        [InspectorButton]
        [UsedImplicitly]
        private void DbgUpdateWithEmpty() {
            UpdateEffects(new IEffect[] { });
        }
    }
}
