/*
 * Content manager whose slots are copies of _slotPrefab laid out by a UIGrid.
 */
using UnityEngine;

namespace Scroll.Content {
	public class GridContentManager : BaseContentManager {
		[SerializeField] protected UIGrid _grid;
		[SerializeField] protected BaseContentSlot _slotPrefab;

		protected override BaseContentSlot CreateSlot(int index, BaseContentData data) {
			var slot = _grid.transform.AddChildSimple(_slotPrefab);
			// The grid lays the new slot out on its next update.
			_grid.repositionNow = true;
			return slot;
		}

		protected override void DestroyAllSlots() {
			_grid.transform.ClearChildren();
		}
	}
}
