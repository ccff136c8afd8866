/*
 * Adds write helpers that skip default values, plus routines that save and load collections and
 * string dictionaries as child storages. A skipped default leaves the key absent, so a getter
 * called with the same default returns the same value. A collection is saved as a child holding a
 * Count entry and one numbered child per item. It is read back by walking indices from zero up to
 * Count.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Data {

	public static class InfoStorageExtension {
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, string value) {
			if (null != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, int value) {
			if (0 != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, float value) {
			if (0f != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, double value) {
			if (0L != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, DateTime value) {
			if (default(DateTime) != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, TimeSpan value) {
			if (default(TimeSpan) != value) {
				storage.SetValue(name, value);
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, bool value) {
			if (value) {
				storage.SetValue(name, value);
			}
		}
		/// <summary>
		/// The long is formatted with StringConverter.Invariant and written through the string
		/// overload.
		/// </summary>
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, long value) {
			if (0L != value) {
				storage.SetValue(name, value.ToString(StringConverter.Invariant));
			}
		}
		public static void SetNotDefaultValue(this IInfoStorage storage, string name, Guid value) {
			if (default(Guid) != value) {
				storage.SetValue(name, value);
			}
		}

		#region Collections
		public static void Store<T>(this ICollection<T> data, string name, IInfoStorage storage) where T: IInfo {
			var childStorage = storage.CreateChild(name);
			// Count is written only when non-zero, so an empty or null collection leaves just the
			// child marker, which reads back as Count 0. For example, three items are stored as
			// Count 3 with children "0", "1" and "2".
			SetNotDefaultValue(childStorage, "Count", data == null ? 0 : data.Count);
			if (data == null) {
				return;
			}
			var index = 0;
			foreach (IInfo info in data) {
				info.Store(childStorage.CreateChild(index.ToString()));
				++index;
			}
		}

		/// <summary>
		/// A missing child returns without touching the collection. Restored items are appended to
		/// whatever the collection already holds.
		/// </summary>
		public static void Restore<T>(this ICollection<T> collection, string name, IInfoStorage storage, System.Func<T> factory) where T: IInfo {
			var childStorage = storage.GetChild(name);
			if (childStorage == null) {
				return;
			}
			var count = childStorage.GetInt32("Count");
			for (var i = 0; i != count; ++i) {
				var itemStorage = childStorage.GetChild(i.ToString());
				var info = factory.Invoke();
				info.Restore(itemStorage);
				collection.Add(info);
			}
		}
		/// <summary>
		/// Unlike the factory overload, this one throws ArgumentException when the child is
		/// missing.
		/// </summary>
		public static void Restore<T>(this ICollection<T> collection, string name, IInfoStorage storage) where T: IInfo, new() {
			var childStorage = storage.GetChild(name);
			if (childStorage == null) {
				throw new ArgumentException("Element '" + name + "' not found.", "name");
			}
			var count = childStorage.GetInt32("Count");
			for (var i = 0; i != count; ++i) {
				var itemStorage = childStorage.GetChild(i.ToString());
				var info = new T();
				info.Restore(itemStorage);
				collection.Add(info);
			}
		}
		#endregion //Collections

		#region Dictionary
		public static void Store(this IDictionary<string, string> dictionary, string name, IInfoStorage storage) {
			var childStorage = storage.CreateChild(name);
			foreach (var item in dictionary) {
				// With InfoStorage, a null value removes the key rather than storing it.
				childStorage.SetValue(item.Key, item.Value);
			}
		}
		public static void Restore(this IDictionary<string, string> dictionary, string name, IInfoStorage storage) {
			// The dictionary is cleared first, so a missing child leaves it empty rather than
			// keeping old entries.
			dictionary.Clear();
			var childStorage = storage.GetChild(name);
			if (childStorage == null) {
				return;
			}
			foreach (string key in childStorage.GetKeys()) {
				string value;
				if (childStorage.TryGetValue(key, out value)) {
					dictionary.Add(key, value);
				}
			}
		}
		#endregion //Dictionary
	}
}
