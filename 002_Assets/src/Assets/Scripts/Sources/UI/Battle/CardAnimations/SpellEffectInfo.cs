/*
 * Immutable description of a cast spell: its card code, the caster's player id and the transform
 * the effect starts from. The constructor is private, so instances come from two factories that
 * differ only in the start point. A spell played from the hand starts at the hand card's transform
 * at the spell's index. A hero ability starts at the hero ability transform.
 * SpellAnimationAbstract compares the card code with its _cardCodeName.
 */
using System;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace UI.Battle.CardAnimations.SpellEffects
{
    public sealed class SpellEffectInfo
    {
        private SpellEffectInfo([NotNull] string cardCode, int playerId, [NotNull] Transform source)
        {
            // The source is checked before the card code, so when both are invalid the error names
            // source.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (string.IsNullOrEmpty(cardCode))
            {
                throw new ArgumentException("Value cannot be null or empty.", "cardCode");
            }

            this.cardCode = cardCode;
            this.playerId = playerId;
            this.source = source;
        }

        [NotNull]
        public string cardCode { get; private set; }

        public int playerId { get; private set; }

        [NotNull]
        public Transform source { get; private set; }

        [NotNull]
        public static SpellEffectInfo BuildWithHand([NotNull] IAppliedSpellFromHandInfo appliedSpellFromHand, [NotNull] UserUnitCardSelectorController handController)
        {
            if (appliedSpellFromHand == null)
            {
                throw new ArgumentNullException("appliedSpellFromHand");
            }

            if (handController == null)
            {
                throw new ArgumentNullException("handController");
            }

            return new SpellEffectInfo(appliedSpellFromHand.unit.code, appliedSpellFromHand.idUser, handController.GetSelectionCardTransform(appliedSpellFromHand.index));
        }

        [NotNull]
        public static SpellEffectInfo BuildWithHero([NotNull] IAppliedSpellInfo appliedSpell, [NotNull] UserUnitCardSelectorController handController)
        {
            if (appliedSpell == null)
            {
                throw new ArgumentNullException("appliedSpell");
            }

            if (handController == null)
            {
                throw new ArgumentNullException("handController");
            }

            return new SpellEffectInfo(appliedSpell.unit.code, appliedSpell.idUser, handController.GetHeroAbilityTransform());
        }
    }
}
