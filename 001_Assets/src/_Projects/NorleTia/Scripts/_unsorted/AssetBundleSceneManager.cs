/*
 * Static entry point that loads groups of asset bundles and starts scene loads once they are
 * ready. Initialize must be given the bundle manager before any load call, since every path looks
 * bundles up through it. A scene load builds one loader for the scene's bundle plus any extras and
 * waits for it to finish. It then records the loader under the scene name and starts Unity's async
 * load; when Unity reports a scene with that name unloaded, the oldest recorded loader is
 * unloaded. Preload calls unload their loader as soon as it succeeds, and a failed loader is
 * unloaded before onError runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia.Interface;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorleTia.AssetsManager
{
    public static class AssetBundleSceneManager
	{
		static readonly Dictionary<string, AssetBundleSceneReference> SceneLoaders;

		/// <summary>
		/// Runs once, creating the registry before subscribing to scene unloads, so OnSceneUnloaded
		/// always finds the dictionary in place.
		/// </summary>
		static AssetBundleSceneManager()
		{
			SceneLoaders = new Dictionary<string, AssetBundleSceneReference>();

			SceneManager.sceneUnloaded += OnSceneUnloaded;
		}

		private static void OnSceneUnloaded(Scene scene)
		{
			var sceneName = scene.name;

			AssetBundleSceneReference assetBundleSceneLoader;
			// An entry exists only when the name passed to LoadScene or LoadSceneEx equals the
			// unloaded scene's name; unloads of other scenes are ignored.
			SceneLoaders.TryGetValue(sceneName, out assetBundleSceneLoader);
			if (assetBundleSceneLoader == null)
				return;

			// Each unload releases one loader, and the entry is dropped once none remain; for
			// example, a scene loaded additively twice needs two unloads.
			if (assetBundleSceneLoader.Release())
			{
				SceneLoaders.Remove(sceneName);
			}
		}

		public static IAssetBundleManager assetBundleManager { get; private set; }

		public static bool isInitialized { get { return assetBundleManager != null && assetBundleManager.isInitialized; } }

	    public static IEnumerator WaitForInitialization()
	    {
		    // Yields once per frame until a manager is set and reports itself initialized.
		    while (!isInitialized)
			    yield return null;
	    }

		public static void Initialize(IAssetBundleManager bundleManager)
		{
			if (bundleManager == null)
				throw new ArgumentNullException("bundleManager");

			assetBundleManager = bundleManager;
		}

		public static bool IsBundlePreLoaded(string bundleName)
		{
			var bundle = assetBundleManager.GetBundle(bundleName);
			if (bundle == null) throw new ArgumentException("Bundle not found: " + bundleName, "bundleName");

			return bundle.isBundleCached;
		}

		public static void PreLoadBundle(string bundleName, IProgressBar progressBar, Action onComplete, Action onError)
		{
			if (bundleName.IsNullOrEmpty())
				throw new ArgumentNullException("bundleName");

			PreLoadBundle(new[] {bundleName}, progressBar, onComplete, onError);
		}

		private static void PreLoadBundle(IList<string> bundleNames, IProgressBar progressBar, Action onComplete, Action onError)
		{
			// Bundles are only fetched here; the loader is unloaded right after success, so this
			// call leaves nothing retained.
			Action<IAssetBundleSceneManagerBundleLoader> completeCallback = unload =>
			{
				unload.Unload();
				onComplete.Fire();
			};

			LoadAndRetainBundlesInternal(bundleNames, progressBar, completeCallback, onError);
		}

		private static void LoadAndRetainBundlesInternal(IList<string> bundleNames, IProgressBar progressBar, Action<IAssetBundleSceneManagerBundleLoader> onComplete, Action onError)
		{
			var progress = new AssetBundleSceneManagerBundleLoader(progressBar, assetBundleManager);
			progress.Add(bundleNames);
			progress.OnLoadComplete += () => onComplete.Fire(progress);
			progress.OnLoadWithErrors += () => {
				progress.Unload();
				onError.Fire();
			};

			progress.LoadAndRetain();
		}

		public static void LoadAndRetainBundles(IList<string> bundleNames, IProgressBar progressBar, Action onComplete, Action onError)
		{
			// As in PreLoadBundle, the loader is unloaded as soon as loading completes.
			LoadAndRetainBundlesInternal(bundleNames, progressBar, loader =>
			{
				loader.Unload();
				onComplete.Fire();
			}, onError);
		}

		public static void LoadScene(string bundleName, string sceneName, bool additive, IProgressBar dataLoadingProgressBar, string[] additionalBundlesToDownload = null, Action<AsyncOperation> onStartLoadScene = null)
		{
			Log.Trace("[ABSM] Load Scene {0}", sceneName);

			var bundlesNeedsToLoad = new List<string>();
			bundlesNeedsToLoad.Add(bundleName);
			if (!additionalBundlesToDownload.IsNullOrEmpty())
				bundlesNeedsToLoad.AddRange(additionalBundlesToDownload);

			var mode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;
			// The loader is registered for the scene only once the bundles are ready, inside
			// LoadSceneAsync.
			Action<IAssetBundleSceneManagerBundleLoader> onComplete = loader => onStartLoadScene.Fire(LoadSceneAsync(sceneName, mode, loader));
			LoadAndRetainBundlesInternal(bundlesNeedsToLoad, dataLoadingProgressBar, onComplete, null);
		}

		public static void LoadSceneEx(string bundleName, string sceneName, bool additive, IProgressBar dataLoadingProgressBar, 
			string[] additionalBundlesToDownload = null, Action<Func<AsyncOperation>> onStartLoad = null)
		{
			Log.Trace("[ABSM] Load Scene Ex {0}", sceneName);
			var bundlesNeedsToLoad = new List<string> { bundleName };
			if (!additionalBundlesToDownload.IsNullOrEmpty())
				bundlesNeedsToLoad.AddRange(additionalBundlesToDownload);

			Action<IAssetBundleSceneManagerBundleLoader> onComplete = loader =>
			{
				var mode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;
				// Registration happens when this function runs, so a caller given it through
				// onStartLoad decides when the scene load and its loader bookkeeping begin.
				Func<AsyncOperation> loadScene = () => LoadSceneAsync(sceneName, mode, loader);
				if (onStartLoad == null)
					loadScene();
				else
					onStartLoad(loadScene);
			};
			LoadAndRetainBundlesInternal(bundlesNeedsToLoad, dataLoadingProgressBar, onComplete, null);
		}

		static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode, IAssetBundleSceneManagerBundleLoader loader)
		{
			Log.Trace("[SceneManager] Load Scene {0}", sceneName);
			AddSceneLoader(sceneName, loader);
			return SceneManager.LoadSceneAsync(sceneName, mode);
		}

		static void AddSceneLoader(string sceneName, IAssetBundleSceneManagerBundleLoader loader)
		{
			AssetBundleSceneReference assetBundleSceneLoader;
			SceneLoaders.TryGetValue(sceneName, out assetBundleSceneLoader);
			if (assetBundleSceneLoader == null)
			{
				assetBundleSceneLoader = new AssetBundleSceneReference();
				SceneLoaders[sceneName] = assetBundleSceneLoader;
			}

			assetBundleSceneLoader.AddRef(loader);
		}
	}
}
