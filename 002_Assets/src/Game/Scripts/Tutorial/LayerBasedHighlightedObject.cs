/*
 * Highlights a GameObject by moving it and all its children to a given layer, and restores the
 * root's old layer on Dispose. It notifies NGUI after each change and, unlike the hierarchy-based
 * version, leaves the parent unchanged.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Tutorial
{
    public class LayerBasedHighlightedObject : IHighlightedObject, IDisposable
    {
        private readonly int _oldLayer;
        private readonly GameObject _objectToHighlight;

        public LayerBasedHighlightedObject([NotNull] GameObject objectToHighlight, int newLayer)
        {
            if (objectToHighlight == null)
                throw new ArgumentNullException(nameof(objectToHighlight));
            this._objectToHighlight = objectToHighlight;
            this._oldLayer = objectToHighlight.layer;
            GameObjectUtils.SetLayerRecursively(this._objectToHighlight.transform, newLayer);
            NGUITools.MarkParentAsChanged(this._objectToHighlight);
        }

        /// <summary>
        /// Virtual: an override that skips this base call leaves the object on the highlight layer.
        /// </summary>
        public virtual void Dispose()
        {
            GameObjectUtils.SetLayerRecursively(this._objectToHighlight.transform, this._oldLayer);
            NGUITools.MarkParentAsChanged(this._objectToHighlight);
        }
    }
}
