/*
 * MoveToOnPress appends every delegate from a list to a UIEventTrigger's onPress list, then
 * empties the source list; Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Ngui
{
  public class WebGLOpenURLClick : MonoBehaviour {
    void Start() {
    }

    static void MoveToOnPress(UIEventTrigger et, List<EventDelegate> list) {
      if (list == null || list.Count == 0) {
        return;
      }
      foreach(EventDelegate d in list) {
        EventDelegate.Add(et.onPress, d);
      }
      list.Clear();
    }
  }
}
