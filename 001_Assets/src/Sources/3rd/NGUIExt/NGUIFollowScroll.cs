/*
 * Keeps a second scroll view's clip offset matched to a target's: each clip move of the target
 * moves the follower by the difference between them, and Start syncs them once.
 */
using UnityEngine;

namespace Utils.Ngui
{
    public class NGUIFollowScroll: MonoBehaviour
    {
        [SerializeField] protected UIScrollView _targetScroll;
        [SerializeField] protected UIScrollView _followScroll;

        private void Start()
        {
            _targetScroll.panel.onClipMove += OnClipMove;
            OnClipMove(_targetScroll.panel);
        }
        
        private void OnClipMove(UIPanel panel)
        {
            Vector2 clipOffset = _followScroll.panel.clipOffset - panel.clipOffset;
            _followScroll.MoveRelative(clipOffset);
        }
    }
}
