/*
 * Base for card parts, each refreshed from UnitCardData through Setup.
 */
using UnityEngine;

namespace UI.Battle.UnitCard {
    public abstract class UnitCardElement : MonoBehaviour {
        public abstract void Setup(UnitCardData cardInfo);
    }
}
