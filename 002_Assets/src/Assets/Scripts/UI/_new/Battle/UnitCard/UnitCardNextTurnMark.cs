/*
 * Shows a mark on cards whose unit moves this turn; a missing or false flag hides it.
 */
using Audio;
using UnityEngine;

namespace UI.Battle.UnitCard {
    public class UnitCardNextTurnMark : UnitCardElement {
        public GameObject Mark;

        public bool isActive { get { return Mark.activeSelf; } }

        public override void Setup(UnitCardData cardInfo) {
            if (!cardInfo.unitMakesMoveOnThisTurn.HasValue || !cardInfo.unitMakesMoveOnThisTurn.Value) {
                DeactivateMark();
            } else {
                ActivateMark();
            }
        }

        public void DeactivateMark() {
            Mark.SetActive(false);
        }


        /// <summary>
        /// Plays the activation sound on every call, even when the mark is already visible.
        /// </summary>
        public void ActivateMark() {
            M3AudioController.PlayEvent(EAudioEventTag.BattleCardActivate);
            Mark.SetActive(true);
        }
    }
}
