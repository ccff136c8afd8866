/*
 * Small IDictionary helpers for lookup with a default, compute-once caching, and adding a params
 * list.
 */
using System;
using System.Collections.Generic;

namespace NorleTia
{
	public static class DictionaryExtensions
	{
		public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue def = default(TValue))
		{
			TValue val;
			return dict.TryGetValue(key, out val) ? val : def;
		}

		public static TValue GetCachedValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> calc)
		{
			TValue val;
			if (dict.TryGetValue(key, out val))
				return val;
			// Runs calc only on a miss and stores its result, so later calls for the same key
			// return it without recomputing.
			val = calc();
			dict[key] = val;
			return val;
		}

		public static void Add<TKey, TValue>(this IDictionary<TKey, IList<TValue>> dict, TKey key, params TValue[] val)
		{
			dict.Add(key, (IList<TValue>)val);
		}
	}
}
