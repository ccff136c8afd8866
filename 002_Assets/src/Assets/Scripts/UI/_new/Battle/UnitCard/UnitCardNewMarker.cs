/*
 * Shows the 'new' marker container only when the card data flags it.
 */
using NorleTia;
using UnityEngine;

namespace UI.Battle.UnitCard {
    public class UnitCardNewMarker : UnitCardElement {
        public GameObject container;

        public override void Setup(UnitCardData cardInfo) {
            container.SetActive(cardInfo.newMarkerOn);
        }
    }
}
