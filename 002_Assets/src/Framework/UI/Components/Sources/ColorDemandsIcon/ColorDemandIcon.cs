/*
 * Shows one color demand as a label with the count, or "MAX", next to a gem element taken from the
 * shared ElementsFactory and parented under the icon. Each SetupAndShow first returns the held
 * element to the factory and restores its old parent, so an icon holds at most one element. The
 * widget depth passed in is remembered and reapplied whenever the object is enabled again.
 */
using System;
using JetBrains.Annotations;
using M3;
using Model;
using M3.Components;
using UnityEngine;

namespace UI.Components
{
    public class ColorDemandIcon : MonoBehaviour
    {
        public GameObject icon;
        public UILabel label;
        public bool addXBeforeValue = false;
        

        private Element _element;
        private float? _initialIconX=null;
        private Transform _oldTransformParent;
        private int _currentDepth;
        public float maxBallOffset = 40f;

        public void SetupAndShow([NotNull] UnitColorDemand colorDemand, bool big = false, int widgetDepth = 0)
        {
            if (colorDemand == null)
                throw new ArgumentNullException("colorDemand");
            
            // The icon's starting x is captured on the first setup only, so a later non-big call
            // can move it back after a big call shifted it.
            if (_initialIconX == null)
                _initialIconX = icon.transform.localPosition.x;    
            _currentDepth = widgetDepth;
            
            gameObject.SetActive(true);
            // Example: count 3 shows "x3" with addXBeforeValue and "3" without; big always shows
            // "MAX".
            label.text = big ? "MAX" : (addXBeforeValue ? ('x' + colorDemand.count.ToString()) : (colorDemand.count.ToString()));
            label.depth = widgetDepth;
            if (_element != null)
            {
                FreeElement(_element);
            }

            // The element is placed under the icon transform, so the icon's shift below moves the
            // gem with it.
            _element = AllocateElement(colorDemand.color, icon.transform, widgetDepth);

            icon.transform.localPosition = new Vector3(big ? -maxBallOffset : _initialIconX.Value, 0f, 0f);
            // Puts the newly parented element, and every other child, on this object's layer.
            NGUITools.SetChildLayer(transform, gameObject.layer);
        }

        public void ResetAndHide()
        {
            gameObject.SetActive(false);
        }

        private Element AllocateElement(Colors color, Transform t, int widgetDepth)
        {
            var newElement = ElementsFactory.instance.AllocateElement(color);
            // Stores the factory-side parent so FreeElement can put the element back; only one
            // parent is kept, and each allocation overwrites it.
            _oldTransformParent = newElement.transform.parent;
            newElement.transform.parent = t;
            SetDepth(newElement, widgetDepth);
            newElement.transform.rotation = Quaternion.identity;
            newElement.transform.localPosition = Vector3.zero;
            newElement.transform.localScale = Vector3.one;

            return newElement;
        }

        private void SetDepth(Element e, int newDepth)
        {
            var widget = e.GetComponentInChildren<UIWidget>();
            if (widget != null)
            {
                // ParentHasChanged runs whenever the depth differs, but a requested depth of 0
                // leaves the widget's own depth unchanged.
                if (widget.depth != newDepth)
                {
                    widget.ParentHasChanged();
                    if (newDepth != 0)
                        widget.depth = newDepth;
                }
            }
        }

        private void OnEnable()
        {
            // Depth 0 means no override, so nothing is reapplied in that case.
            if (_element != null && _currentDepth != 0)
            {
                SetDepth(_element, _currentDepth);
            }
        }

        private void FreeElement(Element e)
        {
            e.transform.parent = _oldTransformParent;
            ElementsFactory.instance.FreeElement(e);
        }
    }
}
