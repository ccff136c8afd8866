/*
 * Resists dragging a scroll view past its content bounds: each time the panel's clip moves, it
 * measures how far the content is out of bounds and scales back or cancels the latest move. A move
 * back toward the bounds passes unchanged. A move further out is damped quadratically up to a
 * maximum overshoot, and past that the view is pulled back to the limit with its momentum cleared.
 * The guard flag stops the corrective MoveRelative, which moves the clip again, from re-entering
 * the handler.
 */
using UnityEngine;

namespace Utils.Ngui
{
    public class NGUIDragConstraint: MonoBehaviour
    {
        [SerializeField] protected UIScrollView _constrainScroll;
        [SerializeField] protected float _maxOutOffset;

        private bool _isInsideCall;
        private Vector2 _lastClipOffset;

        private void Start()
        {
            _constrainScroll.panel.onClipMove += OnClipMove;
            _lastClipOffset = _constrainScroll.panel.clipOffset;
        }

        private void OnDestroy()
        {
            _constrainScroll.panel.onClipMove -= OnClipMove;
        }

        private void OnClipMove(UIPanel panel)
        {
            if (_isInsideCall)
                return;
            
            _isInsideCall = true;

            Bounds b = _constrainScroll.bounds;
            // Offset that would bring the content back inside the panel; zero when it already
            // fits.
            Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
                
            // Only the axes the scroll view can move along count toward the overshoot.
            if (_constrainScroll.movement == UIScrollView.Movement.Horizontal)
                constraint.y = 0f;
            else if (_constrainScroll.movement == UIScrollView.Movement.Vertical)
                constraint.x = 0f;
            else if (_constrainScroll.movement == UIScrollView.Movement.Custom)
            {
                constraint.x *= _constrainScroll.customMovement.x;
                constraint.y *= _constrainScroll.customMovement.y;
            }
                
            float magnitude = constraint.magnitude;
            if (!Mathf.Approximately(magnitude, 0f))
            {
                // allow the scroll view to be dragged inside but drag is constrained outside
                Vector3 direction = (_constrainScroll.panel.clipOffset - _lastClipOffset);
                // The clip offset moves opposite to the content, so -direction is the content's
                // own motion. If that motion points the way the constraint does, the drag heads
                // back inside and is left alone.
                if (IsSameDirection(-direction, constraint))
                {
                    direction = Vector3.zero;
                }
                else
                {
                    // Below the limit the share undone grows with the square of the overshoot: at
                    // half of _maxOutOffset, a quarter of the last move is reversed and 75% of the
                    // momentum is kept.
                    float outFactor = magnitude / _maxOutOffset;
                    if (outFactor < 1f)
                    {
                        outFactor *= outFactor;
                        direction *= outFactor;
                        _constrainScroll.currentMomentum *= (1f - outFactor);
                    }
                    else
                    {
                        // Past the limit the content is moved back along the constraint by the
                        // excess, e.g. overshoot 30 with limit 20 moves it 10, leaving it exactly
                        // 20 out.
                        direction = constraint * (1f - _maxOutOffset / magnitude);
                        _constrainScroll.currentMomentum = Vector3.zero;
                    }
                }
                    
                // Corrections shorter than 0.1 units are skipped.
                if (direction.sqrMagnitude > 0.01f)
                {
                    _constrainScroll.MoveRelative(direction);
                }
                    
            }

            // Recorded after any correction, so the next call measures only new movement.
            _lastClipOffset = _constrainScroll.panel.clipOffset;

            _isInsideCall = false;
        }

        private static bool IsSameDirection(Vector3 one, Vector3 two)
        {
            // Signs are compared axis by axis, with zero counted as positive.
            return ((one.x < 0f) == (two.x < 0f)) && ((one.y < 0f) == (two.y < 0f));
        }
    }
}
