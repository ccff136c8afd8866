/*
 * Each LateUpdate, copies sorting from an NGUI widget's draw call onto a set of renderers so they
 * interleave with the UI. It writes the render queue on every material and sortingOrder on every
 * renderer. The widget is chosen in this order: override, then in-front, then behind, and nothing
 * happens until the chosen widget has a draw call. The last applied values are cached, so
 * materials and renderers are touched only when a value changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Ngui {
  public class UISortBehaviour : MonoBehaviour {
    [SerializeField, Tooltip("Use only one widget! Or InFront or Behind")]
    protected UIWidget _widgetInFrontOfRenderers;

    [SerializeField, Tooltip("Use only one widget! Or InFront or Behind")]
    protected UIWidget _widgetBehindRenderers;

    [SerializeField]
    protected Renderer[] _renderers;
    
    [SerializeField]
    protected int _addQueueValue;
    
    int _lastRenderQueue;
    int _lastOrderInLayer;

    UIWidget _overrideWidget;

    public bool isInFrontSorting {
      get { return _widgetInFrontOfRenderers != null; }
    }

    /// <summary>
    /// With no existing array, the new list becomes the array; otherwise the two are concatenated
    /// into a fresh array.
    /// </summary>
    public void AddRenderers(List<Renderer> newRenderers) {
      List<Renderer> all;
      if (_renderers == null) {
        all = newRenderers;
      } else {
        all = new List<Renderer>(_renderers);
        all.AddRange(newRenderers);
      }
      _renderers = all.ToArray();
    }

    public void SetOverrideWidget(UIWidget w) {
      _overrideWidget = w;
    }

    public void SetWidgetInFrontOfRenderers(UIWidget w) {
      _widgetInFrontOfRenderers = w;
    }

    void Start() {
      // Resetting to -1 makes any other value count as a change on the first LateUpdate.
      _lastOrderInLayer = _lastRenderQueue = -1;

      if (_widgetBehindRenderers != null && _widgetInFrontOfRenderers != null) {
        Debug.LogWarning("[UISortBehaviour] should be only one widget! In Front widget will be used!");
      }
    }

    void LateUpdate() {
      if (_renderers == null || _renderers.Length == 0) {
        return;
      }

      if (_widgetBehindRenderers == null && _widgetInFrontOfRenderers == null && _overrideWidget == null) {
        return;
      }
      
      int order = GetOrderInLayer();
      // int.MinValue marks that none of the widgets has a draw call yet.
      if (order == int.MinValue) {
        return;
      }
      
      int rq = GetRendererQueue();
      if (rq == int.MinValue) {
        return;
      }
      rq += _addQueueValue;

      if (rq != _lastRenderQueue) {
        foreach (Renderer r in _renderers) {
          if (r == null) {
            continue;
          }

          foreach (Material m in r.materials) {
            m.renderQueue = rq;
          }
        }

        _lastRenderQueue = rq;
      }
      
      if (order != _lastOrderInLayer) {
        foreach (Renderer r in _renderers) {
          if (r == null) {
            continue;
          }

          r.sortingOrder = order;
        }

        _lastOrderInLayer = order;
      }
    }

    /// <summary>
    /// An in-front widget puts the renderers one queue below it; the override or behind widget puts
    /// them one above. For example, a widget at 3000 gives 2999 or 3001, and LateUpdate then adds
    /// _addQueueValue.
    /// </summary>
    int GetRendererQueue() {
      int rq;
      if (TryGetRQ(_overrideWidget, out rq)) {
        return rq + 1;
      }
      if (TryGetRQ(_widgetInFrontOfRenderers, out rq)) {
        return rq - 1;
      }
      if (TryGetRQ(_widgetBehindRenderers, out rq)) {
        return rq + 1;
      }

      return int.MinValue;
    }

    /// <summary>
    /// Uses the same widget priority as the queue but takes the draw call's order with no offset.
    /// </summary>
    int GetOrderInLayer() {
      int order;
      if (TryGetOrderInLayer(_overrideWidget, out order)) {
        return order;
      }
      if (TryGetOrderInLayer(_widgetInFrontOfRenderers, out order)) {
        return order;
      }
      if (TryGetOrderInLayer(_widgetBehindRenderers, out order)) {
        return order;
      }

      return int.MinValue;
    }

    static bool TryGetOrderInLayer(UIWidget w, out int order) {
      if (w != null && w.drawCall != null) {
        order = w.drawCall.sortingOrder;
        return true;
      }

      order = 0;
      return false;
    }

    static bool TryGetRQ(UIWidget w, out int rq) {
      if (w != null && w.drawCall != null) {
        rq = w.drawCall.renderQueue;
        return true;
      }

      rq = 0;
      return false;
    }
  }
}
