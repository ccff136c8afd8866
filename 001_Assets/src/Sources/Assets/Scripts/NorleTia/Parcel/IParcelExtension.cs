/*
 * Typed put, add and get helpers over the string, integer and real maps of an IParcel. Put
 * overwrites an existing key. The Add forms call IDictionary.Add and so fail on a key already
 * present, as Dictionary does. Getters return the caller's default when the key is missing.
 */
using UnityEngine;

namespace NorleTia.Data {
	public static class IParcelExtension {
		#region PutValue
		public static void PutString(this IParcel bundle, string key, string value) {
			bundle.strings[key] = value;
		}
		public static void PutInteger(this IParcel bundle, string key, long value) {
			bundle.integers[key] = value;
		}
		public static void PutReal(this IParcel bundle, string key, double value) {
			bundle.reals[key] = value;
		}
		#endregion //PutValue
		#region AddValue
		public static void AddString(this IParcel bundle, string key, string value) {
			bundle.strings.Add(key, value);
		}
		public static void AddInteger(this IParcel bundle, string key, long value) {
			bundle.integers.Add(key, value);
		}
		public static void AddReal(this IParcel bundle, string key, double value) {
			bundle.reals.Add(key, value);
		}
		#endregion //AddValue
		#region Add
		/// <summary>
		/// Overloads pick the map by argument type. An int argument binds to the long overload,
		/// since int to long is a better conversion than int to double. A float argument binds to
		/// the double overload.
		/// </summary>
		public static void Add(this IParcel bundle, string key, string value) {
			bundle.strings.Add(key, value);
		}
		public static void Add(this IParcel bundle, string key, long value) {
			bundle.integers.Add(key, value);
		}
		public static void Add(this IParcel bundle, string key, double value) {
			bundle.reals.Add(key, value);
		}
		#endregion //Add
		#region GetValue
		public static bool TryGetString(this IParcel bundle, string key, out string value) {
			return bundle.strings.TryGetValue(key, out value);
		}
		public static string GetString(this IParcel bundle, string key, string defaultValue = null) {
			string value;
			if (TryGetString(bundle, key, out value)) {
				return value;
			}
			return defaultValue;
		}
		public static bool TryGetInt64(this IParcel bundle, string key, out long value) {
			return bundle.integers.TryGetValue(key, out value);
		}
		/// <summary>
		/// A stored value equal to defaultValue cannot be told apart from a missing one;
		/// TryGetInt64 distinguishes them.
		/// </summary>
		public static long GetInt64(this IParcel bundle, string key, long defaultValue = 0) {
			long value;
			if (TryGetInt64(bundle, key, out value)) {
				return value;
			}
			return defaultValue;
		}
		public static bool TryGetReal(this IParcel bundle, string key, out double value) {
			return bundle.reals.TryGetValue(key, out value);
		}
		public static double GetReal(this IParcel bundle, string key, double defaultValue = 0.0) {
			double value;
			if (TryGetReal(bundle, key, out value)) {
				return value;
			}
			return defaultValue;
		}
		#endregion //GetValue
	}
}
