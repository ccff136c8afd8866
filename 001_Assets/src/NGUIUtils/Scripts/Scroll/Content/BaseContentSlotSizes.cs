/*
 * Records slot heights by index and stacks slots downward from 0 with a fixed gap between them.
 */
using System.Collections.Generic;
using NorleTia;

namespace Scroll.Content {
	public class BaseContentSlotSizes {
		private List<float> _sizes;
		private float _elementGap;
		public BaseContentSlotSizes() {
			_sizes = new List<float>();
		}

		public void Clear() {
			_sizes.Clear();
		}

		public void SetElementGap(float value) {
			_elementGap = value;
		}

		/// <summary>
		/// E.g. sizes 100 and 50 with gap 10: index 2 sits at -150 - 20 = -170.
		/// </summary>
		public float GetSlotPos(int index) {
			float result = 0f;
			for (int i = 0; i < _sizes.Count && i < index; ++i) {
				result -= _sizes[i];
			}
			result -= _elementGap * index;
			return result;
		}

		public void SetSlotSize(int index, float size) {
			// An index past the end logs an error and pads the list with zero sizes.
			while (index > _sizes.Count) {
				Log.Error("[ArenaContentManager] unexpected index: ", index);
				_sizes.Add(0f);
			}
			if (_sizes.Count == index) {
				_sizes.Add(size);
			} else {
				_sizes[index] = size;
			}
		}
	}
}
