/*
 * Loads a unit's card art through UnitFactory into Where and applies colour or grayscale. Setup
 * creates a new image only when caching is off or the unit code has changed; otherwise it just
 * reapplies the grayscale state. OnCreated, called back by the factory, moves the created children
 * onto this object's layer, applies a nonzero depth override, then the grayscale state.
 */
using NorleTia;
using JetBrains.Annotations;
using UI.Components;
using UnityEngine;
using Log = NorleTia.Log;

namespace UI.Battle.UnitCard {
    public class UnitCardImage : UnitCardElement {
        public ColoredAndGrayscaleHelper bwComponent;
        public bool DontCacheImage;

        public UnitFactory Factory;

        [Tooltip("0 == default, not change")]
        public int overrideDepth;

        public GameObject Owner;
        public Transform Where;

        private bool _isGrayScaled;
        private string _lastGraphics;

        private static void OnImageCreateError(UnitCardData cardInfo) {
            Log.Trace("[UnitCardImage] Failed to create: {0}", cardInfo.info.code);
        }

        public override void Setup(UnitCardData cardInfo) {
            _isGrayScaled = cardInfo.isGray;
            if (DontCacheImage || _lastGraphics != cardInfo.info.code) {
                _lastGraphics = cardInfo.info.code;
                Factory.CreateImage(Where, cardInfo.info.code, Owner, cardInfo, OnCreated, () => OnImageCreateError(cardInfo));
            } else {
                SetBW(_isGrayScaled, false);
            }
        }

        /// <summary>
        /// Looks up a ColoredAndGrayscaleHelper in the parents on first need, only while the object
        /// is active; without one the call does nothing.
        /// </summary>
        private void SetBW(bool isGrayScaled, bool updateList) {
            if (bwComponent == null && gameObject.activeInHierarchy) {
                bwComponent = GetComponentInParent<ColoredAndGrayscaleHelper>();
            }

            if (bwComponent != null) {
                bwComponent.Setup(isGrayScaled, updateList);
            }
        }

        private void OnCreated(UnitCardData cardInfo, UnitCardBack image) {
            Where.SetChildLayer(gameObject.layer);
            if (overrideDepth != 0) {
                image.SetDepth(overrideDepth);
            }
            SetBW(_isGrayScaled, true);
        }
    }
}
