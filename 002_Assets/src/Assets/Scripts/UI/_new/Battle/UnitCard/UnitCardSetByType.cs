/*
 * Shows the container only for units whose type equals the configured switchOnType; all others
 * hide it.
 */
using NorleTia;
using Model;
using UnityEngine;

namespace UI.Battle.UnitCard {
    public class UnitCardSetByType : UnitCardElement {
        public UnitType switchOnType;
        public GameObject container;
        
        public override void Setup(UnitCardData cardInfo) {
            container.SetActive(cardInfo.info.type == switchOnType);
        }
    }
}
