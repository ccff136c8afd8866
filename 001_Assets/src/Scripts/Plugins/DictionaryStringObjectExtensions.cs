/*
 * Reads typed values out of a string-to-object map, where numbers may arrive as int, long or
 * another IConvertible. The Get methods fall back to a default when the matching Try method
 * reports the key as missing, null or not convertible.
 */
using System.Collections.Generic;
using System;

namespace NorleTia {
	public static class DictionaryStringObjectExtensions
	{
		public static string GetStringValue(this IDictionary<string, object> map, string key, string defValue = null)
		{
			string value;
			return map.TryGetStringValue(key, out value) ? value : defValue;
		}

		public static long GetLongValue(this IDictionary<string, object> map, string key, long defValue = 0L)
		{
			long value;
			return map.TryGetLongValue(key, out value) ? value : defValue;
		}

		public static int GetIntValue(this IDictionary<string, object> map, string key, int defValue = 0)
		{
			int value;
            return map.TryGetIntValue(key, out value) ? value : defValue;
		}
		
		public static bool TryGetStringValue(this IDictionary<string, object> map, string key, out string value)
		{
			object obj;
			// A key that is present with a null value is treated like a missing key.
			if (map.TryGetValue(key, out obj) && obj != null)
			{
				if (obj is string)
				{
					value = (string)obj;
					return true;
				}
				// Non-string convertibles such as numbers are formatted to text through
				// IConvertible.ToString.
				var val = obj as IConvertible;
				if (val != null)
				{
					value = val.ToString(StringConverter.Invariant);
					return true;
				}
			}

			value = null;
			return false;
		}
		
		public static bool TryGetLongValue(this IDictionary<string, object> map, string key, out long value)
		{
			object obj;
			if (map.TryGetValue(key, out obj) && obj != null)
			{
				if (obj is long) { value = (long)obj; return true; }
				if (obj is int) { value = (int)obj; return true; }
				var val = obj as IConvertible;
				// A string such as "12" converts to 12, but a non-numeric string makes ToInt64
				// throw FormatException rather than return false.
				if (val != null) { value = val.ToInt64(StringConverter.Invariant); return true; }
			}
			value = 0;
			return false;
		}

		public static bool TryGetIntValue(this IDictionary<string, object> map, string key, out int value)
		{
			object obj;
			if (map.TryGetValue(key, out obj) && obj != null)
			{
				if (obj is int) { value = (int)obj; return true; }
				// checked makes a long outside the int range throw OverflowException instead of
				// wrapping.
				if (obj is long) { value = checked((int)(long)obj); return true; }
				var val = obj as IConvertible;
				if (val != null) { value = val.ToInt32(StringConverter.Invariant); return true; }
			}
			value = 0;
			return false;
		}
		
	}

}
