/*
 * The signature of a TryGetValue-style lookup, so such methods can be passed as delegates.
 */
namespace NorleTia
{
	public delegate bool TryGetValueDelegate<TKey, TValue>(TKey key, out TValue value);
}
