/*
 * Fluent wrappers around DontDestroyOnLoad and enabled that return their argument, so calls can be
 * chained.
 */
using UnityEngine;

namespace NorleTia
{
	public static class UnityEngineExtensions
	{
		public static T DontDestroyOnLoad<T>(this T obj) where T : Object
		{
			Object.DontDestroyOnLoad(obj);
			return obj;
		}

		public static T Enable<T>(this T beh, bool enable = true) where T: Behaviour
		{
			beh.enabled = enable;
			return beh;
		}
	}
}
