/*
 * Adds the big-board parts of the card driver: it shows gems collected in the last match-3 result
 * and turns off every card's next-turn mark.
 */
using System.Collections.Generic;
using Model;
using UI.Battle.CardAnimations;
using UI.Battle.CardAnimations.Anims;
using UI.Battle.CardAnimations.SpellEffects;
using UI.Battle.VisualModel;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Battle
{
    public class BigCardsStateDriver : CardsStateDriver
    {
        /// <summary>
        /// FormerlySerializedAs lets Unity load values saved under the field name m3result.
        /// </summary>
        [SerializeField, FormerlySerializedAs("m3result")]
        protected M3ResultWindow _m3Result;

        public ICollection<UnitColorDemand> GetCollectedColors() {
            return _m3Result.lastColors;
        }

        public void UpdateCollectedGems(Player player) {
            ICollection<UnitColorDemand> collected = GetCollectedColors();
            // A null or empty collection leaves the player's display unchanged.
            if (collected != null && collected.Count > 0) {
                player.ShowBalls(collected);
            }
        }

        public void DeactivateAllTurnMarks() {
            GetAllBoardCards().ForEach(x => x.DeactivateNextTurnMark());
        }
    }
}
