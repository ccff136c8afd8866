/*
 * Hands a gesture that starts on a nested scroll view over to its parent when the gesture runs
 * mostly along the parent's axis. On press, a UIDragScrollView under the parent whose scroll view
 * moves on the other axis is remembered, and the parent is pressed too. At drag start, the ratio
 * of nested-axis to parent-axis movement decides the outcome. If it is below the coefficient, the
 * drag component is pointed at the parent scroll; for drags made through ScrollWithAnyChildObject,
 * that helper is enabled or disabled instead. On release, the drag component gets its nested
 * scroll view back. UICamera handlers are added in the constructor and on enable, and removed on
 * disable and Dispose.
 */
using System;
using UnityEngine;

namespace Scroll {
  public class ScrollDirectionController : IDisposable {
    const float DEF_STRICT_DIRECTION_COEF = 0.8f;
    readonly UIScrollView _parentScroll;
    readonly UIScrollView.Movement _nestedScrollMovement;
    readonly float _strictDirectionCoef;
    readonly ScrollWithAnyChildObject _parentAnyObjectScroll;

    UICenterOnChild _parentScrollCenterOnChild;
    UIDragScrollView _activeDrag;
    UIScrollView _nestedScrollView;

    bool _enabled;

    public ScrollDirectionController(UIScrollView parentScroll, float strictDirectionCoef = DEF_STRICT_DIRECTION_COEF) {
      _parentScroll = parentScroll;
      _parentAnyObjectScroll = new ScrollWithAnyChildObject(_parentScroll);
      _strictDirectionCoef = strictDirectionCoef;

      // Nested scrolls are expected on the perpendicular axis. For any other parent movement the
      // field keeps its default value, and nested detection compares against that.
      if (_parentScroll.movement == UIScrollView.Movement.Horizontal) {
        _nestedScrollMovement = UIScrollView.Movement.Vertical;
      } else if (_parentScroll.movement == UIScrollView.Movement.Vertical) {
        _nestedScrollMovement = UIScrollView.Movement.Horizontal;
      }
      
      AddCameraDelegates();
      _enabled = true;
    }

    public bool enabled {
      get { return _enabled; }
      set {
        if (_enabled == value) {
          return;
        }
        _enabled = value;
        if (_enabled) {
          AddCameraDelegates();
          _parentAnyObjectScroll.enabled = _enabled;
        } else {
          // Turning off mid-gesture gives the drag component back to its nested scroll and
          // releases the parent's press, so neither scroll is left stuck in a drag.
          if (_activeDrag != null) {
            ReleaseActiveDrag();
            _parentScroll.Press(false);
          }

          RemoveCameraDelegates();
          _parentAnyObjectScroll.enabled = _enabled;
        }
      }
    }

    public void Dispose() {
      RemoveCameraDelegates();
      ReleaseActiveDrag();
      _parentAnyObjectScroll.Dispose();
    }

    void OnPress(GameObject go, bool pressed) {
      if (!_enabled) {
        return;
      }
      if (pressed) {
        TryToGrabDragComponent(go);
        if (_activeDrag != null) {
          _parentScroll.Press(true);
        }
      } else {
        if (_activeDrag != null) {
          // A changed scroll view means OnDragStart redirected the drag to the parent.
          // Center-on-child is held off while the parent is released, then switched back on with
          // the current touch hidden.
          bool scrollViewChanged = (_activeDrag.scrollView != _parentScroll);
          if (scrollViewChanged) {
            SetCenterOnChildEnable(false);  
          }
          _parentScroll.Press(false);
          if (scrollViewChanged) {
            EnableCenterOnChildAndIgnoreCurrentTouch();
          }
          ReleaseActiveDrag();
        }
        // OnDragStart may have turned the helper off for this gesture, so it is switched back on
        // after every release.
        _parentAnyObjectScroll.enabled = true;
      }
    }

    void OnDragStart(GameObject go) {
      // check nested drag or somebody else draging
      if (_activeDrag == null && !_parentAnyObjectScroll.hasActiveDrag) {
        return;
      }

      bool move = IsNeedToMoveParentScroll();
      if (_activeDrag != null) {
        if (move) {
          _activeDrag.scrollView = _parentScroll;
        }
      } else {
        _parentAnyObjectScroll.enabled = move;
      }
    }

    bool IsNeedToMoveParentScroll() {
      Vector2 totalDelta = UICamera.currentTouch.totalDelta;

      float distance = GetDistance(totalDelta, false);
      float nestedDistance = GetDistance(totalDelta, true);

      // Example with a horizontal parent and a coefficient of 0.8: a total delta of (100, 30)
      // gives 30/100 = 0.3, so the parent moves; (30, 100) gives 3.3, so it does not. A zero
      // parent-axis distance gives infinity or NaN, and both compare false.
      return (nestedDistance / distance) < _strictDirectionCoef;
    }

    
    float GetDistance(Vector2 v, bool nested) {
      // Picks x when the asked-for axis is horizontal: the nested axis when nested is true,
      // otherwise the parent axis, which is the opposite one.
      bool x = (nested == (_nestedScrollMovement == UIScrollView.Movement.Horizontal));
      var distance = x ? v.x : v.y;

      return Mathf.Abs(distance);
    }

    void EnableCenterOnChildAndIgnoreCurrentTouch() {
      // без обнуления currentTouch, заекченный центр перейдет на dragged объекте (будет считаться дорагом и проигнорит время клика)
      UICamera.MouseOrTouch curTouch = UICamera.currentTouch;
      UICamera.currentTouch = null;
      SetCenterOnChildEnable(true);
      UICamera.currentTouch = curTouch;
    }

    void SetCenterOnChildEnable(bool value) {
      // Looked up once from the parent and cached; if the parent has none, enabling and disabling
      // do nothing.
      if (_parentScrollCenterOnChild == null) {
        _parentScrollCenterOnChild = _parentScroll.centerOnChild;
      }
      if (_parentScrollCenterOnChild != null) {
        _parentScrollCenterOnChild.enabled = value;  
      }
    }

    void AddCameraDelegates() {
      UICamera.onPress += OnPress;
      UICamera.onDragStart += OnDragStart;
    }

    void RemoveCameraDelegates() {
      UICamera.onPress -= OnPress;
      UICamera.onDragStart -= OnDragStart;
    }

    /// <summary>
    /// When the checks fail, _activeDrag is left as it was, which is null after any earlier
    /// release.
    /// </summary>
    void TryToGrabDragComponent(GameObject go) {
      var sv = go.GetComponent<UIDragScrollView>();
      if (IsDragComponentOfNestedScroll(sv)) {
        _activeDrag = sv;
        _nestedScrollView = _activeDrag.scrollView;
      }
    }

    bool IsDragComponentOfNestedScroll(UIDragScrollView sv) {
      if (sv == null) {
        return false;
      }

      if (!sv.transform.IsChildOf(_parentScroll.transform)) {
        return false;
      }

      if (sv.scrollView == null || sv.scrollView.movement != _nestedScrollMovement) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Restores the scroll view saved on grab, undoing any redirect to the parent made in
    /// OnDragStart.
    /// </summary>
    void ReleaseActiveDrag() {
      if (_activeDrag != null) {
        _activeDrag.scrollView = _nestedScrollView;
        _activeDrag = null;
        _nestedScrollView = null;
      }
    }
  }
}
