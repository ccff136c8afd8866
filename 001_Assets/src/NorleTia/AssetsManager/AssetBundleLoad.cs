/*
 * Loads one bundle together with its direct dependencies, counting references. Init must run first
 * to supply the loader for this bundle's URL, the dependency objects and the MonoBehaviour that
 * hosts coroutines. LoadAndRetain counts a reference and starts a coroutine that, on the first
 * reference, retains each dependency, waits until every dependency completes, then loads this
 * bundle and fires the callback. Unload drops a reference and, when the count reaches zero,
 * releases the dependencies and resets the loader. The progress properties combine this bundle's
 * loader with its dependencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.AssetsManager {
  [System.Diagnostics.DebuggerDisplay("{name} refs:{refCount}")]
  internal class AssetBundleLoad : IAssetBundle, ILoadProgress {
    private readonly IAssetBundleInfo _info;
    private BundleLoader _bundleLoader;
    private MonoBehaviour _coroutineObject;
    private IList<IAssetBundle> _dependencies;
    public int refCount { get; private set; }
    public AssetBundleLoad(IAssetBundleInfo info) {
      _info = info;
    }

    public string name {
      get { return _info.name; }
    }

    /// <summary>
    /// Each call starts its own coroutine, so every caller's callback fires only after that
    /// coroutine sees the dependencies completed and the loader's Load returns.
    /// </summary>
    public void LoadAndRetain(Action<IAssetBundle> onComplete = null) {
      ++refCount;
      _coroutineObject.StartCoroutine(LoadWithCallback(onComplete));
    }

    public void Retain() {
      if (refCount == 0) {
        throw new InvalidOperationException("Call LoadAndRetain first.");
      }
      ++refCount;
    }

    /// <summary>
    /// Dependencies are released only when the count reaches zero, matching the single
    /// LoadAndRetain they received in LoadWithCallback.
    /// </summary>
    public void Unload() {
      if (refCount == 0) {
        throw new InvalidOperationException("Unbalanced call to Unload. You missing LoadAndReatin or Retain");
      }
      --refCount;
      if (refCount == 0) {
        _dependencies.ForEach((x) => x.Unload());
        _bundleLoader.Reset();
      }
    }

    #region ILoadProgress

    public bool isBundleCached { get { return _bundleLoader.isBundleCached && _dependencies.All((x) => x.isBundleCached); } }

    public AssetBundle assetBundle { get { return _bundleLoader.assetBundle; } }

    public IAssetBundleInfo info { get { return _info; } }

    /// <summary>
    /// The sum recurses through each dependency's own dependencies: 10 bytes here, plus a 5-byte
    /// dependency that itself needs 3 more, gives 10 + 8 = 18. A bundle reached through two paths
    /// is counted once per path.
    /// </summary>
    public long overallSize { get { return _bundleLoader.overallSize + _dependencies.Sum((x) => x.overallSize); } }

    public long bundleSize { get { return _bundleLoader.overallSize; } }

    public long downloaded { get { return _bundleLoader.downloaded + _dependencies.Sum((x) => x.downloaded); } }

    public long bundleDownloaded { get { return _bundleLoader.downloaded; } }

    public bool inProgress { get { return _bundleLoader.inProgress || _dependencies.Any((x) => x.inProgress); } }

    public string error { get { return _bundleLoader.error; } }

    public bool isCompleted { get { return _bundleLoader.isCompleted && _dependencies.All((x) => x.isCompleted); } }

    #endregion ILoadProgress

    public IList<IAssetBundle> dependencies { get { return _dependencies; } }

    public void Init(string url, IList<IAssetBundle> assetBundleDependencies, IErrorHandlingPolicy errorHandlingPolicy, MonoBehaviour coroutineObject) {
      _bundleLoader = new BundleLoaderWithStreamingAssets(url, _info.name, _info.hash, _info.size, errorHandlingPolicy);
      _dependencies = assetBundleDependencies;
      _coroutineObject = coroutineObject;
    }

    private IEnumerator LoadWithCallback(Action<IAssetBundle> onComplete) {
      // Unity runs a coroutine up to its first yield inside StartCoroutine, so refCount here is
      // the value LoadAndRetain just set: 1 on the first call loads the dependencies, and 2 or
      // more skips them.
      bool alreadyRetainDependencies = refCount > 1;
      if (!alreadyRetainDependencies) {
        _dependencies.ForEach((x) => x.LoadAndRetain());
      }

      // Polls once per frame, so this bundle's own load starts only after every dependency reports
      // isCompleted.
      while (_dependencies.Any((x) => !x.isCompleted)) {
        yield return null;
      }
      yield return _bundleLoader.Load();

      onComplete.Fire(this);
    }
  }
}
