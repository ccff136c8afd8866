/*
 * Builds a TryGetValue-style delegate from a separate existence check and a getter; each call runs
 * hasValue first and calls getValue only when hasValue returns true.
 */
using System;

namespace NorleTia
{
	public static class TryGetValueHelper
    {
	    public static TryGetValueDelegate<TKey, TValue> MakeTryGetValue<TKey, TValue>(Func<TKey, TValue> getValue, Predicate<TKey> hasValue)
	    {
	        return (TKey key, out TValue value)=>
            {
		        if (hasValue(key))
		        {
		            value = getValue(key);
		            return true;
		        }
		        value = default(TValue);
		        return false;
            };
	    }
	}
}
