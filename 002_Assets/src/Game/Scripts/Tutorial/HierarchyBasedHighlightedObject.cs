/*
 * Highlights a GameObject by moving it under another transform and giving it and all its children
 * that transform's layer. It remembers the old parent, sibling index and root layer so that
 * Dispose can put it back. After each change, NGUITools.MarkParentAsChanged lets the NGUI widgets
 * below it pick up their new panel.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Tutorial
{
    public class HierarchyBasedHighlightedObject : IHighlightedObject, IDisposable
    {
        private readonly GameObject _objectToHighlight;
        private readonly Transform _parent;
        private readonly int _siblingIndex;
        private readonly int _oldLayer;

        public HierarchyBasedHighlightedObject([NotNull] GameObject objectToHighlight, [NotNull] Transform whereToPlace)
        {
            if (whereToPlace == null)
                throw new ArgumentNullException(nameof(whereToPlace));
            this._objectToHighlight = objectToHighlight;
            this._parent = this._objectToHighlight.transform.parent;
            this._siblingIndex = this._objectToHighlight.transform.GetSiblingIndex();
            // SetParent keeps the world position by default, so the object does not jump when it
            // is reparented.
            this._objectToHighlight.transform.SetParent(whereToPlace);
            this._objectToHighlight = objectToHighlight;
            this._oldLayer = objectToHighlight.layer;
            GameObjectUtils.SetLayerRecursively(this._objectToHighlight.transform, whereToPlace.gameObject.layer);
            NGUITools.MarkParentAsChanged(this._objectToHighlight);
        }

        public void Dispose()
        {
            this._objectToHighlight.transform.SetParent(this._parent);
            // The sibling index is restored after reparenting because the index is relative to the
            // parent.
            this._objectToHighlight.transform.SetSiblingIndex(this._siblingIndex);
            // Every descendant gets the root's old layer back, including any that started on a
            // different layer.
            GameObjectUtils.SetLayerRecursively(this._objectToHighlight.transform, this._oldLayer);
            NGUITools.MarkParentAsChanged(this._objectToHighlight);
        }
    }
}
