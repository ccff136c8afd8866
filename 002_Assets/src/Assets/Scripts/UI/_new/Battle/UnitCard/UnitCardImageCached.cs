/*
 * Like UnitCardImage, but reuses the created image while the unit code matches and the stored
 * UnitCardBack still exists and reports isValid; otherwise it asks UnitFactory again. Setup throws
 * InvalidOperationException when Owner is unassigned. OnCreated stores the image, sets the layer
 * and optional depth, and applies grayscale.
 */
using JetBrains.Annotations;
using UI.Components;
using UnityEngine;
using Log = NorleTia.Log;

namespace UI.Battle.UnitCard {
    [UsedImplicitly]
    public class UnitCardImageCached : UnitCardElement {
        [Tooltip("0 == default, not change")]
        public int overrideDepth;

        public GameObject Owner;
        public Transform Where;

        public UnitFactory Factory;

        public ColoredAndGrayscaleHelper bwComponent;

        private bool _isGrayScaled;
        private string _cachedCode;
        private UnitCardBack _image;

        public override void Setup(UnitCardData cardInfo) {
            _isGrayScaled = cardInfo.isGray;
            if (!Owner) {
                throw new System.InvalidOperationException("Owner is null");
            }
            // On reuse, only the grayscale state is refreshed, with updateList true.
            if (_cachedCode == cardInfo.info.code && _image && _image.isValid) {
                if (bwComponent != null) {
                    bwComponent.Setup(_isGrayScaled, true);
                }
                return;
            }
            Factory.CreateImage(Where, cardInfo.info.code, Owner, cardInfo, OnCreated, () => OnImageCreateError(cardInfo));
            // The code is recorded as soon as creation is requested; _image changes only when the
            // factory calls back.
            _cachedCode = cardInfo.info.code;
        }

        private static void OnImageCreateError(UnitCardData cardInfo) {
            Log.Trace("[UnitCardImage] Failed to create: {0}", cardInfo.info.code);
        }

        private void OnCreated(UnitCardData cardInfo, UnitCardBack image) {
            _image = image;
            Where.SetChildLayer(gameObject.layer);
            if (overrideDepth != 0) {
                image.SetDepth(overrideDepth);
            }
            // Falls back to searching the parents for the helper and logs a trace asking for it to
            // be assigned.
            if (bwComponent == null && gameObject.activeInHierarchy) {
                bwComponent = GetComponentInParent<ColoredAndGrayscaleHelper>();
                Log.Trace("please assign SetBW component to image card element:" + cardInfo.info.code);
            }
            if (bwComponent != null) {
                bwComponent.Setup(_isGrayScaled, true);
            }
        }
    }
}
