/*
 * Lets one gesture drive either a horizontal UIScrollView or one vertical UIScrollView nested
 * inside it, deciding the axis at the start of each drag. On press both views are pressed.
 * OnDragStart compares how far the pointer moved on each axis and releases the losing view, and
 * later drags and the release go only to the winner. UpdateScrollMachinery picks the vertical
 * view. Awake hooks it to NGUI's UICenterOnChild on the horizontal view, so the choice is renewed
 * on each centring. Until it has run, _verticalScroll is null and only the horizontal view gets
 * input.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class CGDragScrollView : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before Awake, because Awake and the handlers below use it directly.
        /// </summary>
        public UIScrollView horizontalScroll;
        
        private UIScrollView _verticalScroll;
        /// <summary>
        /// Set by OnDragStart and kept until the next OnDragStart. A press released without any
        /// drag therefore goes through the axis chosen by the previous gesture.
        /// </summary>
        private bool _isHorizontalDrag;
        /// <summary>
        /// True from the first OnDragStart of a press until release or OnDragEnd; it stops later
        /// OnDragStart calls from choosing the axis again.
        /// </summary>
        private bool _drag;
        private Vector2 _dragStartPos;
        private List<UIScrollView> _scrolls;
        private bool _pressed;

        private void Awake()
        {
            var centerOnChild = horizontalScroll.GetComponent<UICenterOnChild>();
            
            if (centerOnChild != null)
            {
                centerOnChild.onCenter += OnCenter;
            }
        }

        /// <summary>
        /// Rebuilds the list of vertical scroll views and picks the one whose world x is closest to
        /// 0. Example: candidates at x -3, 0.2 and 4 give distances 3, 0.2 and 4, so the one at 0.2
        /// wins. If none are found, the previously chosen view is kept.
        /// </summary>
        public void UpdateScrollMachinery()
        {
            FindVerticalScrolls();

            UIScrollView closest = null;
            var distance = float.MaxValue;

            foreach (var verticalScroll in _scrolls)
            {
                if (closest == null)
                {
                    closest = verticalScroll;
                }
                
                float d = Mathf.Abs(verticalScroll.transform.position.x);
                if (d < distance)
                {
                    closest = verticalScroll;
                    distance = d;
                }
            }

            if (closest != null)
            {
                _verticalScroll = closest;
            }
        }

        private void OnCenter(GameObject centerObj)
        {
            UpdateScrollMachinery();
        }

        /// <summary>
        /// Releases the views pressed by a gesture still in progress when this component is
        /// disabled, so neither stays pressed.
        /// </summary>
        private void OnDisable()
        {
            if (!_pressed) return;
            
            horizontalScroll.Press(false);

            if (_verticalScroll != null)
            {
                _verticalScroll.Press(false);
            }
        }

        private void FindVerticalScrolls()
        {
            _scrolls = new List<UIScrollView>();
            FindInChilds(horizontalScroll.transform);
        }

        /// <summary>
        /// Depth-first search below sourceTransform. A child holding a vertically movable
        /// UIScrollView is collected, and its own children are not searched.
        /// </summary>
        private void FindInChilds(Transform sourceTransform)
        {
            foreach (Transform t in sourceTransform)
            {
                var sr = t.GetComponent<UIScrollView>();

                if (sr != null && sr.canMoveVertically)
                {
                    _scrolls.Add(sr);
                }
                else if (t.childCount > 0)
                {
                    FindInChilds(t);
                }
            }
        }

        [UsedImplicitly]
        public void OnPress(bool pressed)
        {
            _pressed = pressed;
            if (!pressed)
            {
                // The release goes only to the view that owns the current axis; OnDragStart
                // already released the other one if a drag began.
                if (_isHorizontalDrag)
                {
                    horizontalScroll.Press(false);
                }
                else if (_verticalScroll != null)
                {
                    _verticalScroll.Press(false);
                }
                _drag = false;
            }
            else
            {
                // Both views are pressed because the axis is not known yet. The press position is
                // stored for OnDragStart to compare against.
                horizontalScroll.Press(true);
                if (_verticalScroll != null)
                {
                    _verticalScroll.Press(true);
                }
                _dragStartPos = UICamera.lastEventPosition;
            }
        }
        
        public void OnDragStart()
        {
            if (!_drag)
            {
                var pos = UICamera.lastEventPosition;
                _drag = true;
                // Larger horizontal travel since the press selects the horizontal view; a tie or
                // larger vertical travel selects the vertical one. Example: a press at (100,100)
                // and a drag start at (130,110) give 30 against 10, so the drag is horizontal and
                // the vertical view is released.
                if (Mathf.Abs(pos.x - _dragStartPos.x) > Mathf.Abs(pos.y - _dragStartPos.y))
                {
                    _isHorizontalDrag = true;
                    if (_verticalScroll != null)
                    {
                        _verticalScroll.Press(false);
                    }
                }
                else
                {
                    _isHorizontalDrag = false;
                    horizontalScroll.Press(false);
                }
            }
        }

        /// <summary>
        /// delta is not used, because UIScrollView.Drag takes no argument.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (_isHorizontalDrag)
            {
                horizontalScroll.Drag();
            }
            else if (_verticalScroll != null)
            {
                _verticalScroll.Drag();
            }
        }

        public void OnDragEnd()
        {
            _drag = false;
        }

        [UsedImplicitly]
        public void OnScroll(float delta)
        {
            // Wheel input goes only to the vertical view, and not while the last chosen axis is
            // horizontal.
            if (NGUITools.GetActive(this) && !_isHorizontalDrag && _verticalScroll != null)
            {
                _verticalScroll.Scroll(delta);
            }
        }
    }
}
