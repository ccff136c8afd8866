// Stand-in for the BetterStreamingAssets plugin (its sources are not in the tree): reads the files of the StreamingAssets
// folder, Application.streamingAssetsPath (no files when that is empty). As the plugin does with the APK, Initialize()
// takes the list of the folder's files; paths are relative to the folder, with '/', and case-sensitive. Calls before
// Initialize() in the current engine run throw.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class BetterStreamingAssets
{
	static Dictionary<string, string> s_files;
	static int s_world = -1;

	public static void Initialize()
	{
		var files = new Dictionary<string, string>(StringComparer.Ordinal);
		string root = Application.streamingAssetsPath;
		if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
			foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
				if (!file.EndsWith(".meta", StringComparison.Ordinal))
					files[Path.GetRelativePath(root, file).Replace('\\', '/')] = file;
		s_files = files;
		s_world = EngineLoop.world;
	}

	public static bool FileExists(string path)
	{
		return Files().ContainsKey(Normalize(path));
	}

	/// <summary>Throws FileNotFoundException when there is no such file.</summary>
	public static Stream OpenRead(string path)
	{
		return File.OpenRead(Find(path));
	}

	/// <summary>Loads the file as an asset bundle named by its path; throws FileNotFoundException when there is no such file.</summary>
	public static AssetBundleCreateRequest LoadAssetBundleAsync(string path)
	{
		return AssetBundle.LoadFileAsync(Find(path), Normalize(path));
	}

	static Dictionary<string, string> Files()
	{
		if (s_files == null || s_world != EngineLoop.world)
			throw new InvalidOperationException("BetterStreamingAssets has not been initialized: call BetterStreamingAssets.Initialize() first");
		return s_files;
	}

	static string Find(string path)
	{
		if (!Files().TryGetValue(Normalize(path), out string file))
			throw new FileNotFoundException("File not found in StreamingAssets: " + path, path);
		return file;
	}

	static string Normalize(string path)
	{
		if (path == null) throw new ArgumentNullException(nameof(path));
		return path.Replace('\\', '/').TrimStart('/');
	}
}
