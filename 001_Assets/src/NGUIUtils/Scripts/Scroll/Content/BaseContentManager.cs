/*
 * Keeps one slot per data item, but content views only for slots that DragPanelController reports
 * as enabled. When a slot is enabled, a pooled view is filled with the data at that index and
 * parented to the slot. When it is disabled, the view is popped and returned to the pool. TryInit
 * must run before SetData, AddData or ManualUpdate, because it creates the controller, the pool
 * and the lists. Subclasses build and destroy the slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scroll.Content {
	public abstract class BaseContentManager : MonoBehaviour {
		[SerializeField] protected BaseContent _contentPrefab;
		[SerializeField] protected UIScrollView _scrollView;
		[SerializeField] protected bool _ignoreClippingType;
		[SerializeField] protected Transform _poolParent;

		private DragPanelController _dragController;
		private SimpleParentPrefabPool<BaseContent> _contentPool;
		private List<BaseContentData> _contentData;
		private List<BaseContentSlot> _slots;

		public bool needToInit { get { return _dragController == null; } }
		public List<BaseContentData> contentData { get { return _contentData; } }
		
		public UIScrollView GetScrollView() {
			return _scrollView;
		}

		public void TryInit() {
			if (needToInit) {
				_dragController = new DragPanelController(_scrollView, _ignoreClippingType);
				_dragController.OnSlotDisabled += OnSlotDisabled;
				_dragController.OnSlotEnabled += OnSlotEnabled;

				_contentPool = new SimpleParentPrefabPool<BaseContent>(_poolParent, _contentPrefab);
				_contentPool.OnCreateObject += OnContentCreate;

				_slots = new List<BaseContentSlot>();
				_contentData = new List<BaseContentData>();

				OnInit();
			}
		}

		/// <summary>
		/// Returns every view to the pool and destroys the old slots. It then keeps d itself rather
		/// than a copy, so AddData later adds to the caller's list.
		/// </summary>
		public void SetData(List<BaseContentData> d, bool resetScrollPos = true) {
			FlushAllSlots();
			_contentData = d;
			_slots.Clear();
			for (int i = 0; i < _contentData.Count; ++i) {
				_slots.Add(CreateSlot(i, _contentData[i]));
			}
			OnDataUpdated(resetScrollPos);
		}

		public void AddData(BaseContentData d, bool resetScrollPos = true) {
			_contentData.Add(d);
			_slots.Add(CreateSlot(_contentData.Count - 1, d));
			OnDataUpdated(resetScrollPos);
		}

		public BaseContentSlot GetSlot(int index) {
			return _slots.GetValueSave(index);
		}

		/// <summary>
		/// The controller only updates when this is called.
		/// </summary>
		public void ManualUpdate() {
			_dragController.Update();
		}

		protected abstract BaseContentSlot CreateSlot(int index, BaseContentData d);

		protected abstract void DestroyAllSlots();

		protected virtual void OnInit() {
			//empty
		}

		protected virtual void OnContentCreate(BaseContent content) {
			//empty
		}

		private void OnSlotEnabled(int i, IBaseSlot baseSlot) {
			var slot = baseSlot as BaseContentSlot;
			var content = _contentPool.GetObject();
			content.SetData(_contentData[i]);
			slot.SetContent(content);
		}

		private void OnSlotDisabled(int i, IBaseSlot baseSlot) {
			var slot = baseSlot as BaseContentSlot;
			ReturnContent(slot);
		}

		private void OnDataUpdated(bool resetScrollPos) {
			// Each change hands over the whole slot list again. With resetScrollPos false, the
			// scroll stays where it is and only the bounds are recalculated.
			_dragController.SetSlotsAndDontUpdate(_slots.ConvertAll(s => (IBaseSlot)s));
			if (resetScrollPos) {
				_scrollView.ResetPosition();
			} else {
				_scrollView.InvalidateBounds();
			}
		}

		private void FlushAllSlots() {
			// _slots stays null until TryInit runs.
			if (_slots != null) {
				foreach (var slot in _slots) {
					ReturnContent(slot);
				}
				DestroyAllSlots();
			}
		}

		private void ReturnContent(BaseContentSlot slot) {
			var content = slot.PopContent();
			if (content != null) {
				_contentPool.ReturnObject(content);
			}
		}
	}
}
