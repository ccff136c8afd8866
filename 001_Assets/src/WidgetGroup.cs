using System.Linq;
using UnityEngine;

namespace Utils.Ngui {
  /// <summary> Keeps the widgets under this object together in drawing order: each is drawn at the group's depth plus its own offset. </summary>
  public class WidgetGroup : MonoBehaviour {
    public int groupDepth;
    UIWidget[] _widgets;
    int[] _offsets;

    public void UpdateWidgets(bool includeInactive) {
      if (_widgets == null) {
        _widgets = GetComponentsInChildren<UIWidget>(includeInactive);
        var baseDepth = _widgets.Length == 0 ? 0 : _widgets.Min(w => w.depth);
        _offsets = _widgets.Select(w => w.depth - baseDepth).ToArray();
      }
      for (var i = 0; i < _widgets.Length; i++) {
        _widgets[i].depth = groupDepth + _offsets[i];
      }
    }
  }
}
