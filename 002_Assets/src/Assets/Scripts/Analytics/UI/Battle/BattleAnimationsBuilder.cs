/*
 * Groups one turn's battle actions into batches and plays them back as a single timed sequence.
 * For each action it creates a card animation through the factory and records whether any of them
 * reports a hero kill. BuildSequence chains the batches one after another, with configured delays
 * between them. Spell effects, when given, replace the delay before the first batch only.
 * ApplyFinalValues jumps every batch to its end state without playing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.CardAnimations;

namespace UI.Battle
{
    public sealed class BattleAnimationsBuilder
    {
        readonly List<BatchOfAnimations> _batches;
        [NotNull]
        private readonly IBoardWithCards _cardsStateDriver;

        public BattleAnimationsBuilder([NotNull] IBoardWithCards cardsStateDriver, [NotNull] BattleTurnResult battleTurnResult,
                                        [NotNull] AdditionalAnimationInfo additionalAnimationInfo)
        {
            if (cardsStateDriver == null) throw new ArgumentNullException("cardsStateDriver");
            if (battleTurnResult == null) throw new ArgumentNullException("battleTurnResult");
            if (additionalAnimationInfo == null) throw new ArgumentNullException("additionalAnimationInfo");

            _cardsStateDriver = cardsStateDriver;
            _batches = new List<BatchOfAnimations>();

            foreach (var action in battleTurnResult.BattleActions.actions)
            {
                // Actions are matched to a batch by their batch value with a linear search, so
                // batches keep the order in which each value first appears. For example, actions
                // in batches 1, 2, 1 give two batches, [1, 2], and the third action is added to
                // batch 1.
                var batchOfAnimations = _batches.FirstOrDefault(x => x.batch == action.batch);
                if (batchOfAnimations == null)
                {
                    batchOfAnimations = new BatchOfAnimations(action.batch, battleTurnResult.playerId);
                    _batches.Add(batchOfAnimations);
                }

                // The factory can return null, but the batch has already been created and listed,
                // so it can end up holding no animations.
                var cardAnimation = CardAnimationFactory.CreateCardAnimation(cardsStateDriver, action, additionalAnimationInfo, batchOfAnimations);
                if (cardAnimation != null)
                    batchOfAnimations.Append(cardAnimation);

                var heroKilledStatus = cardAnimation as IHeroKilledStatus;
                // Once any animation reports a killed hero the flag stays true for this builder.
                if (heroKilledStatus != null && heroKilledStatus.isHeroKilled)
                    isHeroKilled = true;
            }
        }

        public bool isHeroKilled { get; private set; }

        public bool isNeedsBigView
        {
            get
            {
                return _batches.Any(x => x.isNeedBigView);
            }
        }

        [NotNull]
        public IBoardWithCards cardsStateDriver
        {
            get { return _cardsStateDriver; }
        }

        public IAnimation BuildSequence(BatchAnimationsSettings animationsSettings, BattleSpellEffects battleSpellEffects)
        {
            var sequence = new AnimationsPlayedOneByOne();
            sequence.AppendWaitForSeconds(animationsSettings.DelayBeforeFirstBatch);
            // Only the first batch can get a spell animation in place of the delay. If
            // battleSpellEffects is null, the else branch runs for every batch, so even the first
            // batch waits DelayBetweenBatches after DelayBeforeFirstBatch.
            bool mustApplySpellEffect = true;
            foreach (var batchOfAnimations in _batches)
            {
                if (mustApplySpellEffect && battleSpellEffects != null)
                {
                    var spellAnimation = battleSpellEffects.CreateSpellAnimation(batchOfAnimations, this);
                    if (spellAnimation != null)
                        sequence.AddAnimation(spellAnimation);
                }
                else
                {
                    sequence.AppendWaitForSeconds(animationsSettings.DelayBetweenBatches);
                }
                mustApplySpellEffect = false;
                sequence.AddAnimation(batchOfAnimations.BuildAnimation());
            }

            sequence.AppendWaitForSeconds(animationsSettings.DelayAfterLastBatch);
            return sequence;
        }

        /// <summary>
        /// Each batch sets its end values in list order, with no animation.
        /// </summary>
        public void ApplyFinalValues()
        {
            _batches.ForEach(b => b.ApplyFinalValues());
        }
    }
}
