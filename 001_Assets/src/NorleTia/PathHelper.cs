using UnityEngine;

namespace NorleTia
{
	/// <summary>
	/// Реализует универсальный интерфейс всевозможных путей.
	/// </summary>
	public class PathHelper
	{
		public PathHelper()
		{
		}

		/// <summary>
		/// Cached after the first non-empty read. An empty result is queried again on each access.
		/// </summary>
		private static string _persistentDataPath;

		public static string persistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(_persistentDataPath))
					_persistentDataPath = Application.persistentDataPath;

				return _persistentDataPath;
			}
		}

		public static string PrefixPref(string key)
		{
			// Returns the key unchanged.
			return key;
		}
	}
}
