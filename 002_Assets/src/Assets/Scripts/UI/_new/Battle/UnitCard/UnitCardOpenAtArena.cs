/*
 * Holds an arena name label and container; Setup leaves both unchanged.
 */
using UnityEngine;
using UI;


namespace UI.Battle.UnitCard {
    public class UnitCardOpenAtArena : UnitCardElement {
        public UILabel arenaName;
        public GameObject container;

        public override void Setup(UnitCardData cardInfo) {
        }
    }
}
