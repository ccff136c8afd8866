/*
 * Scrolls an NGUI scroll view so that a chosen child ends up at the centre of the panel, and uses
 * a SpringPanel for the motion. Awake finds the UIScrollView, first among the parents and then on
 * this GameObject. The public CenterOn works out the panel's world centre and passes it to the
 * private overload. That overload turns the target's offset into panel-local space, clamps it
 * against the content bounds, starts the spring and reports through onCenter. CenterOn and
 * ResetScrollToLeft do nothing when the scroll view or its panel is missing; AlignScrollToLeft
 * requires both to be set.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class CGCenterOnChild : MonoBehaviour
    {
        public delegate void OnCenterCallback(GameObject centeredObject);

        public float springStrength = 8f;
        public SpringPanel.OnFinished onFinished;
        /// <summary>
        /// Invoked at the end of every private CenterOn call, with the centred GameObject, or with
        /// null when the target, scroll view or panel was missing.
        /// </summary>
        public OnCenterCallback onCenter;
        
        private UIScrollView _mScrollView;
        private GameObject _mCenteredObject;

        /// <summary>
        /// The parent lookup comes first. A UIScrollView on this GameObject is used only when no
        /// ancestor has one, and the field stays null if neither exists.
        /// </summary>
        private void Awake()
        {
            _mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (_mScrollView == null)
            {
                _mScrollView = GetComponent<UIScrollView>();
            }
        }

        /// <summary>
        /// Works out how far the panel must move for target to land on panelCenter and limits that
        /// move to what the content bounds allow. It then springs the panel to its current
        /// localPosition minus the clamped offset.
        /// </summary>
        private void CenterOn(Transform target, Vector3 panelCenter)
        {
            if (target != null && _mScrollView != null && _mScrollView.panel != null)
            {
                Transform transform = _mScrollView.panel.transform;
                _mCenteredObject = target.gameObject;
                // Both points go into the panel's local space so the offset can be compared with
                // finalClipRegion and the bounds in the same space.
                Vector3 vector = transform.InverseTransformPoint(target.position);
                Vector3 vector2 = transform.InverseTransformPoint(panelCenter);
                Vector3 vector3 = vector - vector2;
                Vector4 finalClipRegion = _mScrollView.panel.finalClipRegion;
                // The horizontal clamp applies only when the content is at least as wide as the
                // clip area; num and num2 are the clip's left and right edges. Example: clip x 0
                // and width 400 give edges -200 and 200. With bounds.min.x -250 and an offset of
                // -100, -250 - (-200) = -50 is greater than -100, so the offset becomes -50. A
                // positive offset is capped at bounds.max.x - num2 in the same way.
                if (_mScrollView.canMoveHorizontally && _mScrollView.bounds.size.x >= finalClipRegion.z)
                {
                    float num = finalClipRegion.x - finalClipRegion.z * 0.5f;
                    float num2 = finalClipRegion.x + finalClipRegion.z * 0.5f;
                    if (vector3.x < 0f)
                    {
                        if (_mScrollView.bounds.min.x - num > vector3.x)
                        {
                            vector3.x = -num + _mScrollView.bounds.min.x;
                        }
                    }
                    else if (vector3.x > _mScrollView.bounds.max.x - num2)
                    {
                        vector3.x = _mScrollView.bounds.max.x - num2;
                    }
                }
                else
                {
                    // An axis that cannot scroll, or content no wider than the clip, gets no
                    // horizontal movement at all.
                    vector3.x = 0f;
                }
                // Vertical counterpart of the block above, using y and the clip height w.
                if (_mScrollView.canMoveVertically && _mScrollView.bounds.size.y >= finalClipRegion.w)
                {
                    float num3 = finalClipRegion.y - finalClipRegion.w * 0.5f;
                    float num4 = finalClipRegion.y + finalClipRegion.w * 0.5f;
                    if (vector3.y < 0f)
                    {
                        if (_mScrollView.bounds.min.y - num3 > vector3.y)
                        {
                            vector3.y = -num3 + _mScrollView.bounds.min.y;
                        }
                    }
                    else if (vector3.y > _mScrollView.bounds.max.y - num4)
                    {
                        vector3.y = _mScrollView.bounds.max.y - num4;
                    }
                }
                else
                {
                    vector3.y = 0f;
                }
                // Depth is never animated.
                vector3.z = 0f;
                // Removes the spring that is currently running so it does not keep pulling the
                // panel toward an older target while the new one starts.
                UnityEngine.Object.Destroy(SpringPanel.current);
                SpringPanel springPanel =
                    SpringPanel.Begin(_mScrollView.panel.gameObject, transform.localPosition - vector3, springStrength);
                // onFinished is handed to this spring, so it fires when this centring ends.
                springPanel.onFinished = onFinished;
            }
            else
            {
                _mCenteredObject = null;
            }
            if (onCenter != null)
            {
                onCenter(_mCenteredObject);
            }
        }
        /// <summary>
        /// Centres on the midpoint of the panel's diagonally opposite world corners 0 and 2. When
        /// the scroll view or panel is missing, it does nothing and onCenter is not called.
        /// </summary>
        public void CenterOn(Transform target)
        {
            if (_mScrollView != null && _mScrollView.panel != null)
            {
                Vector3[] worldCorners = _mScrollView.panel.worldCorners;
                Vector3 panelCenter = (worldCorners[2] + worldCorners[0]) * 0.5f;
                CenterOn(target, panelCenter);
            }
        }
        
        /// <summary>
        /// Moves this component's own transform, not the panel, so that its world x equals the
        /// panel's first world corner x. y and z are kept, and no spring is used.
        /// </summary>
        public void ResetScrollToLeft()
        {
            if (_mScrollView != null && _mScrollView.panel != null)
            {
                Vector3[] worldCorners = _mScrollView.panel.worldCorners;
                transform.position = new Vector3(worldCorners[0].x, transform.position.y, transform.position.z);
            }
        }
        
        /// <summary>
        /// Shifts the panel by the gap between the clip's left edge and the content bounds' left
        /// edge, and changes clipOffset.x by the same amount in the opposite direction. This is how
        /// NGUI moves content while the clipped area stays put. Example: clip x 0 and width 400
        /// give a left edge of -200; with bounds.min.x -260 the gap is 60. Requires _mScrollView
        /// and its panel to be set.
        /// </summary>
        public void AlignScrollToLeft()
        {
            Vector4 finalClipRegion = _mScrollView.panel.finalClipRegion;
            float num = finalClipRegion.x - finalClipRegion.z * 0.5f;
            float num2 = num - _mScrollView.bounds.min.x;
            _mScrollView.panel.transform.localPosition -= new Vector3(num2, 0f, 0f);
            Vector4 clipOffset = _mScrollView.panel.clipOffset;
            clipOffset.x += num2;
            _mScrollView.panel.clipOffset = clipOffset;
        }
    }
}
