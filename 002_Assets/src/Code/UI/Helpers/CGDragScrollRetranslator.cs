/*
 * Forwards the NGUI press, drag and scroll messages this object receives to a CGDragScrollView
 * found among its parents. Widgets that catch input therefore still drive that shared controller.
 * Each handler does nothing when no such parent was found.
 */
using JetBrains.Annotations;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Helpers
{
    public class CGDragScrollRetranslator : MonoBehaviour
    {
        public CGDragScrollView dragScroll;

        private void Awake()
        {
            // Replaces any value set in the inspector with the lookup result, which may be null.
            dragScroll = transform.FindComponentInParents<CGDragScrollView>();
        }

        /// <summary>
        /// NGUI delivers these handlers by message name, which is why they carry UsedImplicitly.
        /// </summary>
        [UsedImplicitly]
        public void OnPress(bool pressed)
        {
            if (dragScroll != null)
            {
                dragScroll.OnPress(pressed);
            }
        }

        [UsedImplicitly]
        public void OnDrag(Vector2 delta)
        {
            if (dragScroll != null)
            {
                dragScroll.OnDrag(delta);
            }
        }

        [UsedImplicitly]
        public void OnScroll(float delta)
        {
            if (dragScroll != null)
            {
                dragScroll.OnScroll(delta);
            }
        }

        [UsedImplicitly]
        public void OnDragStart()
        {
            if (dragScroll != null)
            {
                dragScroll.OnDragStart();
            }
        }

        [UsedImplicitly]
        public void OnDragEnd()
        {
            if (dragScroll != null)
            {
                dragScroll.OnDragEnd();
            }
        }
    }
}
