// Stand-in for Unity's AssetBundle and AssetBundleCreateRequest (engine not available here). A bundle is a file that was
// downloaded or found in StreamingAssets; its content holds no Unity assets, so loading an asset by name finds nothing
// (the caller shows its blank placeholder). Unload destroys the bundle object, as in Unity.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string bundleName)
		{
			name = bundleName;
		}

		public Object LoadAsset(string name, Type type)
		{
			if (name == null) throw new NullReferenceException("The input asset name cannot be null.");
			if (name.Length == 0) throw new ArgumentException("The input asset name cannot be empty.");
			if (type == null) throw new NullReferenceException("The input type cannot be null.");
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			DestroyNow();
		}

		/// <summary>
		/// Opens the bundle file at <paramref name="path"/> as the bundle <paramref name="bundleName"/>; the request completes
		/// at the start of the next frame, without a bundle (and with the engine's error in the log) when the file is missing or empty.
		/// </summary>
		internal static AssetBundleCreateRequest LoadFileAsync(string path, string bundleName)
		{
			var request = new AssetBundleCreateRequest();
			EngineLoop.Post(EngineLoop.world, () =>
			{
				var file = new FileInfo(path);
				if (!file.Exists) Debug.LogError("Unable to open archive file: " + path);
				else if (file.Length == 0) Debug.LogError("Unable to read header from archive file: " + path);
				else request.assetBundle = new AssetBundle(bundleName);
				request.Complete();
			});
			return request;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest()
		{
		}

		/// <summary>The loaded bundle once the request is done; null before, and when loading failed.</summary>
		public AssetBundle assetBundle { get; internal set; }
	}
}
