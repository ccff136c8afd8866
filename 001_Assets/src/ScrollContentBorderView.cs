/*
 * Shows edge widgets over a scroll view on each side where content extends past the clip region,
 * fading each in by how far the content sticks out. Setup is lazy: Init stores the scroll view and
 * re-enables the component. The next Update creates a ScrollContentOutOfClipListener, subscribes
 * OnMove, lifts the border panel above the scroll panel and asks the listener for a first report.
 * Update then disables the component, so it runs again only after ForceUpdate. Later changes
 * arrive through the listener's OnMove.
 */
using UnityEngine;

namespace Utils.Ngui {
  public class ScrollContentBorderView : MonoBehaviour {
    const int DEPTH_THREASHOLD = 2;

    [SerializeField]
    protected RectOffset _alphaSoftness;

    [SerializeField]
    protected UIWidget _top;

    [SerializeField]
    protected UIWidget _left;

    [SerializeField]
    protected UIWidget _right;

    [SerializeField]
    protected UIWidget _bottom;
    
    [SerializeField]
    protected UIScrollView _scrollView;
    
    [SerializeField]
    protected UIPanel _borderPanel;

    [SerializeField]
    protected Transform _bottomParent;

    ScrollContentOutOfClipListener _listener;

    bool inited {
      get { return _listener != null; }
    }
    
    public Transform bottomParent {
      get { return _bottomParent; }
    }

    /// <summary>
    /// With _bottom cleared, UpdateBorderView skips the bottom edge, so no bottom border is ever
    /// shown.
    /// </summary>
    public void InitAndDisconnectBottom(UIScrollView sv) {
      _bottom = null;
      Init(sv);
    }
    
    public void Init(UIScrollView sv) {
      _scrollView = sv;
      ForceUpdate();
    }

    /// <summary>
    /// Enabling the component makes Update run once more, which initialises if needed and then
    /// disables it again.
    /// </summary>
    public void ForceUpdate() {
      // force update and remove update next time
      enabled = true;
    }

    void InitInternal() {
      _listener = new ScrollContentOutOfClipListener(_scrollView);
      _listener.OnMove += OnMove;

      // bc we want to see by it content :)
      _borderPanel.depth = _scrollView.panel.depth + DEPTH_THREASHOLD;

      ForceUpdate();
    }

    void Update() {
      if (!inited && _scrollView != null) {
        InitInternal();
      }

      if (_listener != null) {
        _listener.ForceUpdate();
      }

      // remove update
      enabled = false;
    }

    /// <summary>
    /// Unsubscribes before disposing so the listener holds no reference back to this destroyed
    /// component.
    /// </summary>
    void OnDestroy() {
      if (_listener != null) {
        _listener.OnMove -= OnMove;
        _listener.Dispose();
        _listener = null;
      }
    }

    void OnMove(RectOffset ro) {
      UpdateBorderView(_top, ro.top, _alphaSoftness.top);
      UpdateBorderView(_bottom, ro.bottom, _alphaSoftness.bottom);
      UpdateBorderView(_left, ro.left, _alphaSoftness.left);
      UpdateBorderView(_right, ro.right, _alphaSoftness.right);
    }

    /// <summary>
    /// An edge is shown only when content sticks out by more than zero; alpha rises linearly with
    /// the overhang. For example, 10 units out with softness 40 gives alpha 0.25, and anything from
    /// 40 up gives 1.
    /// </summary>
    static void UpdateBorderView(UIWidget view, int outContentSize, int alphaSoftness) {
      if (view != null) {
        view.cachedGameObject.SetActive(outContentSize > 0);
        if (outContentSize > 0) {
          view.alpha = Mathf.Clamp01((float)outContentSize / (float)alphaSoftness);
        }
      }
    }
  }
}
