/*
 * Empty virtual hook with ref accumulators for bounds; here it changes nothing, so callers' values
 * pass through unchanged.
 */
using UnityEngine;

public class UICalculateRelativeWidgetBounds : MonoBehaviour  {
  public virtual void CalculateRelativeWidgetBounds(
    Transform content,
    bool considerInactive,
    bool isRoot,
    ref Matrix4x4 toLocal,
    ref Vector3 vMin,
    ref Vector3 vMax,
    ref bool isSet,
    bool considerChildren) {}
}
