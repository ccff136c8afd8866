/*
 * Stacks slots of per-item height under _slotsParent, placing them with BaseContentSlotSizes.
 */
using UnityEngine;

namespace Scroll.Content {
	public abstract class VariousHeightContentManager : BaseContentManager {
		[SerializeField] protected Transform _slotsParent;
		[SerializeField] protected VariousHeightContentSlot _contentSlotPrefab;
		[SerializeField] protected float _elementsGap;

		private BaseContentSlotSizes _sizes;

		protected abstract int GetSlotHeight(int index, BaseContentData data);

		protected override void OnInit() {
			base.OnInit();
			_sizes = new BaseContentSlotSizes();
			_sizes.SetElementGap(_elementsGap);
		}

		protected override BaseContentSlot CreateSlot(int index, BaseContentData data) {
			var slot = _slotsParent.AddChildSimple(_contentSlotPrefab);
			// The position comes from the heights of earlier slots before this slot's own height
			// is recorded, so slots must be created in index order.
			slot.transform.SetPosY(_sizes.GetSlotPos(index));
			int height = GetSlotHeight(index, data);
			slot.widget.height = height;
			_sizes.SetSlotSize(index, height);
			return slot;
		}

		protected override void DestroyAllSlots() {
			_slotsParent.ClearChildren();
			// Clearing the sizes restarts positions at 0 for the next data set.
			_sizes.Clear();
		}
	}
}
