/*
 * Holds one pending spell effect and builds its field animation for a matching batch.
 * BattleSceneDriver registers the effect when a spell is applied and clears it after building a
 * turn's sequence.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using M3.Animations;
using UI.Battle.CardAnimations;
using UI.Battle.CardAnimations.SpellEffects;

namespace UI.Battle {
    public class BattleSpellEffects {

        private SpellEffectInfo _effectInfo;

        public void RegisterEffectInfo([NotNull] SpellEffectInfo effectInfo) {
                if (effectInfo == null) throw new ArgumentNullException("effectInfo");
                _effectInfo = effectInfo;
        }

        public void Clear() {
            _effectInfo = null;
        }

        [CanBeNull]
        public IAnimation CreateSpellAnimation(BatchOfAnimations batch, BattleAnimationsBuilder battleAnimationsBuilder) {
            if (_effectInfo == null)
                return null;
            
            if (_effectInfo.playerId != batch.playerId)
                return null;

            var fieldAnimations = battleAnimationsBuilder.cardsStateDriver.GetFieldAnimations(batch.playerId);

            var targets = batch.GetTargetItems().ToList();

            return fieldAnimations.CreateSpellAnimation(_effectInfo, targets);
        }

    }
}
