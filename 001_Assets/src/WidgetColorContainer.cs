/*
 * Applies color to every listed widget whenever it changes; with no list assigned, Start collects
 * all child widgets, inactive ones included. The component disables itself when the list is empty.
 */
using UnityEngine;

namespace Utils.Ngui {
  public class WidgetColorContainer : MonoBehaviour {
    public Color color;
    public UIWidget[] allWidgets;
    Color _lastColor;

    void Start() {
      if (allWidgets == null || allWidgets.Length == 0) {
        allWidgets = GetComponentsInChildren<UIWidget>(true);
      }
    }

    void Update() {
      if (allWidgets == null || allWidgets.Length == 0) {
        enabled = false;
        return;
      }
      // _lastColor starts as all zeros, so a color left at that value is never pushed to the
      // widgets.
      if (color == _lastColor) {
        return;
      }

      _lastColor = color;
      foreach (UIWidget w in allWidgets) {
        w.color = _lastColor;
      }
    }
  }
}
