/*
 * Measures how far a scroll view's content bounds extend past its panel's clip rectangle on each
 * side and passes the result through OnMove on every clip move or ForceUpdate. A positive value
 * means content is hidden beyond that side.
 */
using System;
using UnityEngine;

namespace Utils.Ngui {
  public class ScrollContentOutOfClipListener : IDisposable {
    readonly UIScrollView _scrollView;
    readonly RectOffset _rectOffset;

    public Action<RectOffset> OnMove;

    public ScrollContentOutOfClipListener(UIScrollView sv) {
      _scrollView = sv;
      _scrollView.panel.onClipMove += OnClipMove;
      // One RectOffset is reused for every report; on an axis the scroll view cannot move along,
      // the sides keep their earlier values, which are zero at first.
      _rectOffset = new RectOffset();
    }

    public void Dispose() {
      _scrollView.panel.onClipMove -= OnClipMove;
    }

    public void ForceUpdate() {
      OnClipMove(_scrollView.panel);
    }

    void OnClipMove(UIPanel p) {
      Bounds b = _scrollView.bounds;
      Vector2 bmin = b.min;
      Vector2 bmax = b.max;

      Vector4 cr = p.finalClipRegion;

      if (_scrollView.canMoveHorizontally) {
        // finalClipRegion holds the centre in x,y and the size in z,w. For example, centre x 0 and
        // width 200 give edges at -100 and 100; content from -150 to 120 then yields left 50 and
        // right 20.
        float lever = cr.z * 0.5f;
        float falseCorner0x = cr.x - lever;
        float falseCornerNx = cr.x + lever;
        
        _rectOffset.left = Mathf.RoundToInt(falseCorner0x - bmin.x);
        _rectOffset.right = Mathf.RoundToInt(bmax.x - falseCornerNx);
      }

      if (_scrollView.canMoveVertically) {
        float lever = cr.w * 0.5f;
        float falseCorner0y = cr.y - lever;
        float falseCornerNy = cr.y + lever;

        _rectOffset.bottom = Mathf.RoundToInt(falseCorner0y - bmin.y);
        _rectOffset.top = Mathf.RoundToInt(bmax.y - falseCornerNy);
      }

      OnMove.Fire(_rectOffset);
    }
  }
}
