/*
 * Shows or hides begin and end arrows depending on which item a scroll targets and how many items
 * fit in view.
 */
using UnityEngine;

namespace Scroll {
	public class AnchorScrollWithArrows : AnchorScroll {
		[SerializeField] protected GameObject _beginArrow;
		[SerializeField] protected GameObject _endArrow;
		[SerializeField] protected int _visibleItemsCount;

		protected override void Awake() {
			base.Awake();
			// E.g. 3 visible items leave the last 2 out of anchoring, so with 10 items the last
			// anchor is 7.
			SetIgnoreAnchorLastItemsCount(Mathf.Max(0, _visibleItemsCount - 1));
		}

		protected override void StartScrollToHandler(int itemIndex) {
			base.StartScrollToHandler(itemIndex);

			if (itemIndex == 0) {
				_beginArrow.SetActive(false);
			} else if (itemsCount > _visibleItemsCount) {
				_beginArrow.SetActive(true);
			}
			if (itemIndex >= (itemsCount - _visibleItemsCount)) {
				_endArrow.SetActive(false);
			} else {
				_endArrow.SetActive(true);
			}
		}
	}
}
