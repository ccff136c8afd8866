/*
 * Extension getters on IObject that narrow numbers, parse dates and enums, and turn JSON arrays
 * into typed arrays or lists. The array and list readers share GetArray<T> and GetList<T>. These
 * return the caller's default when the key holds no array, and otherwise convert each element by
 * index. Integer, float and string readers use IntegerUnboxing converters and trace the key and
 * object before rethrowing an InvalidCastException. Boolean readers convert each element through
 * ToString and StringConverter.
 */
using System;
using System.Collections.Generic;
using NorleTia;

public static class JsonObjectExtension {
	public static bool[] GetBoolArray(this IObject obj, string key, bool[] defaultValue = null) {
		Converter<object, bool> converter = (x) => { return StringConverter.ToBoolean(x.ToString()); };
		return GetArray(obj, key, converter, defaultValue);
	}

	public static int GetInt(this IObject obj, string key, int defaultValue = 0) {
		// checked makes an out-of-range value such as 3000000000 throw OverflowException instead
		// of wrapping to a negative int.
		return checked((int)obj.GetInt64(key, defaultValue));
	}

	public static float GetFloat(this IObject obj, string key, float defaultValue = 0f) {
		// Narrowing from double drops precision beyond float's roughly seven significant digits.
		return (float)obj.GetDouble(key, defaultValue);
	}

	public static System.DateTime GetDateTime(this IObject obj, string key, System.DateTime defaultValue = default(System.DateTime)) {
		var strValue = obj.GetString(key);
		// A missing key and an empty string both give defaultValue; only non-empty text is parsed.
		return !strValue.IsNullOrEmpty()
			? StringConverter.ToDateTime(strValue)
			: defaultValue;
	}

	/// <summary>
	/// Конвертирует перечисления независимо от регистра.
	/// </summary>
	public static TEnum GetEnum<TEnum>(this IObject obj, string key, TEnum defaultValue = default(TEnum)) {
		var stringValue = obj.GetString(key, null);
		if (stringValue.IsNullOrEmpty()) {
			return defaultValue;
		}
		TEnum ret;
		if (EnumUtils.TryGetValueByLowerCaseString(stringValue, out ret)) {
			return ret;
		}
		// A retry with underscores removed: "game_over" is looked up again as "gameover".
		if (stringValue.Contains("_") && EnumUtils.TryGetValueByLowerCaseString(stringValue.Replace("_", string.Empty), out ret)) {
			return ret;
		}
		return defaultValue;
	}

	public static int[] GetIntArray(this IObject obj, string key, int[] defaultValue = null) {
		try {
			return GetArray(obj, key, IntegerUnboxing.ToInt32, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			// throw; rethrows the same exception with its original stack trace after the trace
			// line.
			throw;
		}
	}

	public static long[] GetInt64Array(this IObject obj, string key, long[] defaultValue = null) {
		try {
			return GetArray(obj, key, IntegerUnboxing.ToInt64, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static float[] GetFloatArray(this IObject obj, string key, float[] defaultValue = null) {
		try {
			return GetArray(obj, key, IntegerUnboxing.ToFloat, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static string[] GetStringArray(this IObject obj, string key, string[] defaultValue = null) {
		try {
			return GetArray(obj, key, IntegerUnboxing.ToString, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static List<bool> GetBoolList(this IObject obj, string key, List<bool> defaultValue = null) {
		Converter<object, bool> converter = (x) => { return StringConverter.ToBoolean(x.ToString()); };
		return GetList(obj, key, converter, defaultValue);
	}

	public static List<int> GetIntList(this IObject obj, string key, List<int> defaultValue = null) {
		try {
			return GetList(obj, key, IntegerUnboxing.ToInt32, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static List<long> GetInt64List(this IObject obj, string key, List<long> defaultValue = null) {
		try {
			return GetList(obj, key, IntegerUnboxing.ToInt64, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static List<float> GetFloatList(this IObject obj, string key, List<float> defaultValue = null) {
		try {
			return GetList(obj, key, IntegerUnboxing.ToFloat, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static List<string> GetStringList(this IObject obj, string key, List<string> defaultValue = null) {
		try {
			return GetList(obj, key, IntegerUnboxing.ToString, defaultValue);
		} catch (InvalidCastException) {
			Log.Trace("Key: {0} Object: {1}", key, obj);
			throw;
		}
	}

	public static long? GetInt64OrNull(this IObject obj, string key) {
		// long.MinValue serves as the marker for absence, so a stored long.MinValue also comes
		// back as null.
		var value = obj.GetInt64(key, long.MinValue);
		return value == long.MinValue ? null : (long?)value;
	}

	public static T[] GetArray<T>(this IObject obj, string key, Converter<object, T> converter, T[] defaultValue = null) {
		var array = obj.GetArray(key);
		if (array == null) {
			return defaultValue;
		}
		// The array is sized from Count up front. An exception from the converter aborts the whole
		// read, and no partial array is returned.
		var arrayOfT = new T[array.Count];
		for (var i = 0; i != arrayOfT.Length; ++i) {
			arrayOfT[i] = converter.Invoke(array.GetAt(i));
		}
		return arrayOfT;
	}

	public static List<T> GetList<T>(this IObject obj, string key, Converter<object, T> converter, List<T> defaultValue = null) {
		var array = obj.GetArray(key);
		if (array == null) {
			return defaultValue;
		}
		// A new list is returned even for an empty JSON array; defaultValue is used only when the
		// key holds no array.
		var list = new List<T>();
		for (var i = 0; i != array.Count; ++i) {
			list.Add(converter.Invoke(array.GetAt(i)));
		}
		return list;
	}
}
