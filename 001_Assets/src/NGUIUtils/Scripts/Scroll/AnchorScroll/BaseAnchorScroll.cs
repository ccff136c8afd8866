/*
 * Scrolls a UIScrollView so that a chosen child of _itemContainer lines up with _anchor along one
 * axis. Children are read and sorted by position on first use and then cached, so UpdateItems must
 * run again after the children change. The last few items can be kept out of anchoring so that the
 * final page stays full. A move is either instant or a SpringPanel, and events are raised when a
 * scroll starts and when a spring finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scroll {
	public class BaseAnchorScroll : MonoBehaviour {
		private const float DEF_SPRING_STRENGTH = 17f;

		public enum E_Direction {
			Vertical, Horizontal
		}

		[SerializeField] protected Transform _anchor;
		[SerializeField] protected UIScrollView _scrollPanel;
		[SerializeField] protected GameObject _itemContainer;
		[SerializeField] protected E_Direction _direction;
		[SerializeField] protected float _springStrength;

		public UIScrollView scrollPanel { get { return _scrollPanel; } }

		protected int itemsCount {
			get { return _items.Count; }
		}

		public event Action OnSpringMoveComplete;
		public event Action<int> OnStartScrollTo;

		private List<Transform> _items;
		/// <summary>
		/// Highest index that may be anchored, never below 0. E.g. 10 items with 2 ignored give 7.
		/// </summary>
		private int lastAnchorItem {
			get {
				int index = _items.Count - _ignoreAnchorLastItemsCount - 1;
				if (index < 0) {
					index = 0;
				}
				return index;
			}
		}
		private int _ignoreAnchorLastItemsCount;

		public int GetItemIndex(Transform trans) {
			CheckItemsUpdate();
			return _items.IndexOf(trans);
		}

		/// <summary>
		/// A negative count is ignored and the previous value is kept.
		/// </summary>
		public void SetIgnoreAnchorLastItemsCount(int ignoreAnchorLastItemsCount) {
			if (ignoreAnchorLastItemsCount < 0) {
				return;
			}
			_ignoreAnchorLastItemsCount = ignoreAnchorLastItemsCount;
		}

		public void UpdateItems() {
			_items = _itemContainer.transform.GetChildren();
			if (_direction == E_Direction.Horizontal) {
				_items.Sort(UIGrid.SortHorizontal);
			} else {
				_items.Sort(UIGrid.SortVertical);
			}
		}

		public void ScrollTo(int itemIndex, bool immediate) {
			CheckItemsUpdate();
			if (_items.Count == 0) {
				return;
			}
			// A target past the last anchorable item is clamped to it.
			itemIndex = Mathf.Min(itemIndex, lastAnchorItem);
			StartScrollToHandler(itemIndex);

			Transform targetTransform = _items[itemIndex];
			Transform panelTransform = _scrollPanel.panel.cachedTransform;
			// World distance along the axis from the item to the anchor, divided by the panel's
			// lossy scale to get a local offset. E.g. 200 at scale 2 gives 100.
			float panelDirCoordinate = GetDirCoordinate(_anchor) - GetDirCoordinate(targetTransform);
			panelDirCoordinate /= GetDirCoordinate(panelTransform.lossyScale);

			if (immediate) {
				Vector3 offset = Vector3.zero;
				SetDirCoordinate(ref offset, panelDirCoordinate);
				_scrollPanel.MoveRelative(offset);
			} else {
				Vector3 destination = panelTransform.localPosition;
				Vector3 offset = Vector3.zero;
				SetDirCoordinate(ref offset, panelDirCoordinate);
				destination += offset;
				SpringPanel panel = SpringPanel.Begin(_scrollPanel.panel.cachedGameObject, destination, _springStrength);
				// Completion raises OnSpringMoveComplete through this handler.
				panel.onFinished += SpringMoveCompleteHandler;
			}
		}

		/// <returns>Item index</returns>
		public int FindClosestChild() {
			CheckItemsUpdate();
			if (_items.Count == 0) {
				return -1;
			}
			float anchorDirVal = GetDirCoordinate(_anchor);
			float minDist = float.MaxValue;
			int minIndex = -1;
			for (int i = 0, lastIndex = lastAnchorItem; i <= lastIndex; ++i) {
				float dist = Mathf.Abs(anchorDirVal - GetDirCoordinate(_items[i]));
				if (dist < minDist) {
					minDist = dist;
					minIndex = i;
				}
			}
			return minIndex;
		}

		protected virtual void Awake() {
			if (_springStrength <= 0f) {
				_springStrength = DEF_SPRING_STRENGTH;
			}
		}

		/// <summary>
		/// Aligns item 0 instantly unless an earlier call has already loaded the items.
		/// </summary>
		protected void Start() {
			if (_items == null) {
				ScrollTo(0, true);
			}
		}

		protected virtual void StartScrollToHandler(int itemIndex) {
			OnStartScrollTo.Fire(itemIndex);
		}

		private void CheckItemsUpdate() {
			if (_items == null) {
				UpdateItems();
			}
		}

		private float GetDirCoordinate(Transform t) {
			return GetDirCoordinate(t.position);
		}

		private float GetDirCoordinate(Vector3 pos) {
			if (_direction == E_Direction.Horizontal) {
				return pos.x;
			}
			return pos.y;
		}

		private void SetDirCoordinate(ref Vector3 pos, float value) {
			if (_direction == E_Direction.Horizontal) {
				pos.x = value;
			} else {
				pos.y = value;
			}
		}


		private void SpringMoveCompleteHandler() {
			OnSpringMoveComplete.Fire();
		}
	}
}
