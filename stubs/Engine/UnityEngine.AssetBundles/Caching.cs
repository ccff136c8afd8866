// Stand-in for Unity's Caching (engine not available here): the cache of downloaded asset bundles, one file per
// version in "<persistentDataPath>/UnityCache/Shared/<bundle name>/<hash>"; a bundle's name is the file name of its URL.
// The settings are kept as given; nothing expires and nothing is compressed.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly object s_lock = new object();

		/// <summary>True when there is a data folder to keep the cache in.</summary>
		public static bool ready { get { return !string.IsNullOrEmpty(Application.persistentDataPath); } }

		/// <summary>
		/// Unity caps this at 12960000 seconds; here any value is kept and nothing expires.
		/// </summary>
		public static int expirationDelay { get; set; } = 12960000;
		public static bool compressionEnabled { get; set; } = true;
		/// <summary>
		/// Unity evicts cached bundles to stay under this; here it is never read.
		/// </summary>
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

		public static bool IsVersionCached(string url, Hash128 hash)
		{
			Entry entry = EntryFor(url, hash);
			return entry != null && File.Exists(entry.file);
		}

		// --- used by the bundle downloads ------------------------------------------------------------

		/// <summary>Where one version of a bundle lives (taken on the loop's thread).</summary>
		internal sealed class Entry
		{
			public string file;
		}

		/// <summary>The bundle name Unity's cache files a URL under: the last part of its path.</summary>
		internal static string BundleName(string url)
		{
			string path = url ?? "";
			int end = path.IndexOfAny(new[] { '?', '#' });
			if (end >= 0) path = path.Substring(0, end);
			string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
			foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
			return name.Length == 0 || name == "." || name == ".." ? "_" : name;
		}

		/// <summary>The cache entry of (url, hash); null when the hash names no version or there is no data folder.</summary>
		internal static Entry EntryFor(string url, Hash128 hash)
		{
			if (!hash.isValid || !ready) return null;
			return new Entry { file = Path.Combine(Application.persistentDataPath, "UnityCache", "Shared", BundleName(url), hash.ToString()) };
		}

		/// <summary>Any thread: the cached bytes of the entry; null when not cached.</summary>
		internal static byte[] Read(Entry entry)
		{
			lock (s_lock)
				return File.Exists(entry.file) ? File.ReadAllBytes(entry.file) : null;
		}

		/// <summary>Any thread: stores the bytes as the entry's version.</summary>
		internal static void Write(Entry entry, byte[] data)
		{
			lock (s_lock)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(entry.file));
				File.WriteAllBytes(entry.file, data);
			}
		}
	}
}
