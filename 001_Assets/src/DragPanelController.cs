/*
 * Keeps a list of slots inside an NGUI scroll view switched on or off according to whether each
 * lies in the panel's clip area, and fires OnSlotEnabled or OnSlotDisabled for each change.
 * Visibility is recomputed whenever the panel clip moves, and on SetSlots or Update. While a
 * scroll drag is in progress, the slot whose transform is being dragged stays enabled until the
 * scroll view's drag finishes or UICamera reports the end of the drag. The list is passed through
 * ListHelper.ClearNullValues before each pass, so event indexes refer to the list after that call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scroll {
  public class DragPanelController : IDisposable {
    readonly UIPanel _panel;
    readonly UIScrollView _scroll;
    readonly bool _ignoreClippingType;

    /// <summary>
    /// SetSlots stores the caller's list itself rather than a copy, so the caller's later changes
    /// show up on the next pass, and Dispose clears that same list.
    /// </summary>
    List<IBaseSlot> _slots;
    /// <summary>
    /// Forced visible by IsShouldBeEnabled so a slot is not switched off while the finger is still
    /// dragging it out of the clip area.
    /// </summary>
    IBaseSlot _draggedSlot;

    public DragPanelController(UIScrollView scroll, bool ignoreClippingType) {
      _scroll = scroll;
      _panel = _scroll.GetComponent<UIPanel>();
      _ignoreClippingType = ignoreClippingType;

      // Each subscription is undone in Dispose; the controller stays attached to the panel and
      // scroll view until then.
      _panel.onClipMove += OnMove;
      _scroll.onDragStarted += OnDragStarted;
      _scroll.onDragFinished += OnDragFinished;

      _slots = new List<IBaseSlot>();
    }

    public event Action<int, IBaseSlot> OnSlotEnabled;
    public event Action<int, IBaseSlot> OnSlotDisabled;

    public void Dispose() {
      _slots.Clear();

      if (_panel != null) {
        _panel.onClipMove -= OnMove;
      }

      if (_scroll != null) {
        _scroll.onDragStarted -= OnDragStarted;
        _scroll.onDragFinished -= OnDragFinished;
      }      
    }

    public void SetSlots(List<IBaseSlot> slots) {
      _slots = slots;
      Update();
    }

    /// <summary>
    /// Visibility is left stale until the next clip move or an explicit Update call.
    /// </summary>
    public void SetSlotsAndDontUpdate(List<IBaseSlot> slots) {
      _slots = slots;
    }

    public void Update() {
      OnMove(_panel);
    }

    void OnDragStarted() {
      GameObject draggeGo = UICamera.currentTouch.dragged;
      Transform draggedTr = draggeGo.transform;
      // should be first
      ListHelper.ClearNullValues(_slots);
      // Only the first slot that reports being dragged is taken; if no slot matches, _draggedSlot
      // keeps its previous value.
      for (int i = 0; i < _slots.Count; ++i) {
        if (_slots[i].IsDraggedNow(draggedTr)) {
          _draggedSlot = _slots[i];

          // Removing before adding keeps a single subscription when several drags start before one
          // ends.
          UICamera.onDragEnd -= OnGlobalDragFinished;
          UICamera.onDragEnd += OnGlobalDragFinished;
          break;
        }
      }
    }

    void OnDragFinished() {
      _draggedSlot = null;
    }
    
    void OnGlobalDragFinished(GameObject go) {
      // Unsubscribes itself so the global handler runs once per grabbed drag.
      UICamera.onDragEnd -= OnGlobalDragFinished;
      _draggedSlot = null;
    }

    void OnMove(UIPanel panel) {
      UpdateSlotsVisibility();
    }

    void UpdateSlotsVisibility() {
      // should be first in this block
      ListHelper.ClearNullValues(_slots);
      for (int i = 0; i < _slots.Count; ++i) {
        IBaseSlot slot = _slots[i];
        bool shouldBeEnabled = IsShouldBeEnabled(slot, i);

        // Events fire only on a change of state, so a slot already in the right state raises
        // nothing.
        if (slot.isEnabled != shouldBeEnabled) {
          slot.isEnabled = shouldBeEnabled;

          if (shouldBeEnabled) {
            OnSlotEnabled.Fire(i, slot);
          } else {
            OnSlotDisabled.Fire(i, slot);
          }
        }
      }
    }
    
    /// <summary>
    /// Checks run in priority order: the slot's own flag, then being dragged, then no widget
    /// (false), then the clip test. A dragged slot whose widget has scrolled out therefore stays
    /// enabled.
    /// </summary>
    bool IsShouldBeEnabled(IBaseSlot slot, int index) {
      if (slot.isShouldBeEnabled) {
        return true;
      }

      if (_draggedSlot == slot) {
        return true;
      }

      if (slot.widget == null) {
        return false;
      }

      // With _ignoreClippingType the test uses the widget's four world corners instead of the
      // widget overload of IsVisible.
      if (_ignoreClippingType) {
        Vector3[] corners = slot.widget.worldCorners;
        return _panel.IsVisible(corners[0], corners[1], corners[2], corners[3]);
      }

      return _panel.IsVisible(slot.widget);
    }
  }
}
