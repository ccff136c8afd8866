/*
 * Scroll slot with a widget, an enabled state, the state it should be in, and a check for whether
 * a transform is dragging it.
 */
using UnityEngine;

namespace Scroll
{
    public interface IBaseSlot
    {
        bool IsDraggedNow(Transform dragObject);

        UIWidget widget { get; }

        bool isEnabled { get; set; }
        bool isShouldBeEnabled { get; }
    }
}
