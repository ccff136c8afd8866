/*
 * Stores values that each cover a range of integer slots from index up to index + size, kept in an
 * unordered list and searched linearly. Add first clears entries covering the new range's first or
 * last slot, or starting inside it, and then appends. The indexer returns default(T) for uncovered
 * slots. Enumeration yields each entry's value once in list order, not once per slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorleTia
{
	public class SparseArray<T> : IEnumerable<T>
	{
		private readonly List<SparceArrayItem> _items;

		public SparseArray(int capacity) {
			_items = new List<SparceArrayItem>(capacity);
		}

		public T this[int index] {
			get {
				var item = GetItem(index);

				if (item == null)
					return default(T);

				return item.item;
			}
		}

		/// <summary>
		/// Removes the entry covering index, the entry covering the range's last slot, and any
		/// entry starting inside the range. An entry at 2 with size 4 is removed by RemoveAt(5, 1),
		/// since slot 5 lies in it. A size below 1 throws.
		/// </summary>
		public void RemoveAt(int index, int size) {
			if (size < 1)
				throw new ArgumentOutOfRangeException("size");

			var item = GetItem(index);

			if (item != null)
				_items.Remove(item);

			if (size > 1) {
				item = GetItem(checked(index + size - 1));

				if (item != null)
					_items.Remove(item);

				// Catches entries lying strictly inside the range that cover neither end slot.
				_items.RemoveAll(x => x.index >= index && x.index < checked(index + size));
			}
		}

		public void Add(T value, int index, int size) {
			RemoveAt(index, size);

			_items.Add(new SparceArrayItem(value, index, size));
		}

		/// <summary>
		/// Returns the first entry whose range contains index, or null if none does.
		/// </summary>
		private SparceArrayItem GetItem(int index) {
			for (var i = 0; i != _items.Count; i = checked(i + 1)) {
				var item = _items[i];
				var itemSize = item.size;
				var itemIndex = item.index;
				var itemEnd = checked(itemIndex + itemSize);

				if (index >= itemIndex && index < itemEnd)
					return item;
			}

			return null;
		}

		/// <summary>
		/// Returns the start slot of the first entry whose value Equals item, and throws
		/// ArgumentOutOfRangeException when none matches.
		/// </summary>
		public int GetIndexOf(T item) {
			for (var i = 0; i != _items.Count; i = checked(i + 1)) {
				var currentItem = _items[i];
				var value = currentItem.item;

				if (value.Equals(item))
					return currentItem.index;
			}

			throw new ArgumentOutOfRangeException("item");
		}

		public void Clear() {
			_items.Clear();
		}

		private class SparceArrayItem
		{
			public readonly T item;
			public readonly int index;
			public readonly int size;

			public SparceArrayItem(T item, int index, int size) {
				this.item = item;
				this.index = index;
				this.size = size;
			}
		}

		public IEnumerator<T> GetEnumerator() {
			foreach (var value in _items) {
				yield return value.item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			foreach (var value in _items) {
				yield return value.item;
			}
		}
	}
}
