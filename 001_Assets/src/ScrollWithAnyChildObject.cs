/*
 * While enabled, watches every UICamera press. A pressed object is eligible if it has no
 * UIDragScrollView and no ScrollWithAnyBlocker, and its nearest parent scroll view is this one. It
 * then gets a UIDragScrollView aimed at that scroll view, which is destroyed on release, on
 * disabling or on Dispose. ScrollDirectionController reads hasActiveDrag and toggles enabled to
 * hand such drags to a parent.
 */
using System;
using UnityEngine;

namespace Scroll {
  // on pressing widget (any w/ collider) creates UIDragScrollView on it
  public class ScrollWithAnyChildObject : IDisposable {
    public ScrollWithAnyChildObject(UIScrollView scrollView) {
      _scrollView = scrollView;
      // _enabled starts false, so this assignment goes through the setter and subscribes to
      // UICamera.onPress.
      enabled = true;
    }

    readonly UIScrollView _scrollView;
    UIDragScrollView _activeDrag;

    bool _enabled;
    public bool enabled {
      get { return _enabled; }
      set {
        // Ignoring a repeated value keeps the press handler subscribed at most once.
        if (value == _enabled) {
          return;
        }
        _enabled = value;
        if (_enabled) {
          AddCameraDelegates();
        } else {
          ReleaseActiveDrag();
          RemoveCameraDelegates();
        }
      }
    }

    public bool hasActiveDrag {
      get { return _activeDrag != null; }
    }

    public void Dispose() {
      ReleaseActiveDrag();
      RemoveCameraDelegates();
    }

    void AddCameraDelegates() {
      UICamera.onPress += OnPress;
    }

    void RemoveCameraDelegates() {
      UICamera.onPress -= OnPress;
    }

    void ReleaseActiveDrag() {
      if (_activeDrag != null) {
        GameObject.Destroy(_activeDrag);
        _activeDrag = null;
      }
    }

    void OnPress(GameObject go, bool pressed) {
      if (!_enabled) {
        return;
      }
      if (pressed) {
        if (IsNeedToDrag(go)) {
          CreateDragComponent(go);
        }
      } else {
        ReleaseActiveDrag();
      }
    }

    void CreateDragComponent (GameObject go) {
      _activeDrag = go.AddComponent<UIDragScrollView>();
      _activeDrag.scrollView = _scrollView;
    }

    bool IsNeedToDrag(GameObject go) {
      var sv = go.GetComponent<UIDragScrollView>();
      // An object that already has its own drag component is left to that component.
      if (sv != null) {
        return false;
      }

      if (go.GetComponent<ScrollWithAnyBlocker>() != null) {
        return false;
      }

      // Comparing the nearest scroll view keeps presses inside a nested scroll view from also
      // dragging this one.
      var owner = NGUITools.FindInParents<UIScrollView>(go);      
      return (owner == _scrollView);
    }
  }
}
