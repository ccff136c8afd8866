/*
 * When activated, clears UICamera's selected object whenever a drag starts while an input field
 * has focus, so dragging takes focus away from the input. The static flag keeps the handler
 * subscribed at most once.
 */
using UnityEngine;

namespace Utils.Ngui {
  public static class UIInputGuardian {
    static bool s_isActivated;

    public static void Activate() {
      if (s_isActivated) {
        return;
      }
      s_isActivated = true;
      
      UICamera.onDragStart += OnDragStart;
    }

    public static void Deactivate() {
      if (!s_isActivated) {
        return;
      }
      s_isActivated = false;
      
      UICamera.onDragStart -= OnDragStart;
    }

    static void OnDragStart (GameObject go) {
      if (UICamera.inputHasFocus) {
        Debug.Log("[UIInputGuardian] deselect input");
        UICamera.selectedObject = null;
      }
    }
  }
}
