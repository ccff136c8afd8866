/*
 * Builds the table of all asset bundles from a JSON manifest downloaded from the server named by
 * the settings. Init starts a coroutine that waits for the settings, retries the manifest download
 * under the error-handling policy, configures caching once a manifest is in, and then marks the
 * manager initialized. Deserialization creates one AssetBundleLoad per manifest entry and then
 * wires each one to its download URL and its dependency objects. After each kind of failure, the
 * policy object decides whether to retry or give up; it also receives begin and end notifications
 * for each request.
 */
using NorleTia.JSON;
using NorleTia.Network.Web;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorleTia.AssetsManager {
  public class AssetBundleManager : IABManagerManualInit, IAssetBundleManager {
    private const int CACHE_SIZE_MULTIPLIER = 8;
    /// <summary>
    /// 60 * 60 * 24 * 30 = 2,592,000 seconds, passed along with the multiplier to the default cache
    /// configurator when Init is given none.
    /// </summary>
    private const int CACHING_EXPIRATION_DELAY = 60 * 60 * 24 * 30;
    private readonly MonoBehaviour _coroutineObject;
    private Dictionary<string, IAssetBundle> _allBundles;
    private readonly IAssetBundleManagerSettings _settings;

    public AssetBundleManager(MonoBehaviour coroutineObject, IAssetBundleManagerSettings settings) {
      _coroutineObject = coroutineObject;
      _settings = settings;
    }

    public AssetBundleManager(MonoBehaviour coroutineObject, string baseUrl, string manifestName) :
      this(coroutineObject, new AssetBundleManagerSettingsConstant { manifestName = manifestName, serverBaseUrl = baseUrl }) {}

    private class AssetBundleManagerSettingsConstant : IAssetBundleManagerSettings {
      public string manifestName { get; set; }
      public string serverBaseUrl { get; set; }
      /// <summary>
      /// The constant settings are ready at once and add no query string to bundle URLs.
      /// </summary>
      bool IAssetBundleManagerSettings.isReady { get { return true; } }
      string IAssetBundleManagerSettings.bundleUrlGetParameters { get { return null; } }
    }

    public bool isInitialized { get; private set; }
    public bool initInProgress { get; private set; }
    public IDictionary<string, IAssetBundle> allBundles { get { return _allBundles; } }

    /// <summary>
    /// The guard rejects a call made while the first initialization coroutine is still running, as
    /// well as one made after it succeeded. After a failed run both flags are false, so Init may be
    /// called again.
    /// </summary>
    public void Init(IErrorHandlingPolicy errorHandlingPolicy, ICacheConfigurator caching = null) {
      BetterStreamingAssets.Initialize();
      if (isInitialized || initInProgress) {
        throw new Exception("[AssetBundleManager] can't be initialized twice");
      }

      if (caching == null) {
        caching = new DefaultCacheConfigurator(CACHING_EXPIRATION_DELAY, CACHE_SIZE_MULTIPLIER);
      }

      _coroutineObject.StartCoroutine(InitCoroutine(errorHandlingPolicy, caching));
    }

    private IEnumerator WaitForSettings() {
      while (_settings.isReady == false) {
        yield return null;
      }
    }

    /// <summary>
    /// The finally block clears initInProgress when the coroutine ends, whether or not a manifest
    /// was loaded. isInitialized is true only when _allBundles was filled, and only then does
    /// OnInitSuccess run.
    /// </summary>
    private IEnumerator InitCoroutine(IErrorHandlingPolicy errorHandlingPolicy, ICacheConfigurator caching) {
      initInProgress = true;
      try {
        yield return WaitForSettings();

        yield return LoadManifest(_settings.manifestName, errorHandlingPolicy);

        if (_allBundles != null) {
          yield return ConfigureCache(caching);
        }

        isInitialized = _allBundles != null;

        if (isInitialized) {
          initInProgress = false;
          errorHandlingPolicy.OnInitSuccess();
        }
      }
      finally {
        initInProgress = false;
      }
    }

    private static JsonObject ParseJson([NotNull] string json) {
      if (string.IsNullOrEmpty(json)) throw new ArgumentException("Value cannot be null or empty.", "json");
      return new JsonObject(json);
    }

    /// <summary>
    /// Loops until the manifest deserializes. Each attempt first waits for an internet connection,
    /// and from the second attempt on it also waits the policy's delay. After each failure, the
    /// matching policy callback returns true to retry or false to stop, and stopping leaves
    /// _allBundles null and the manager uninitialized.
    /// </summary>
    private IEnumerator LoadManifest(string manifestName, IErrorHandlingPolicy errorHandlingPolicy) {
      int loadTry = 0;
      while (_allBundles == null) {
        yield return Platform.WaitForInternetConnection();

        ++loadTry;
        if (loadTry > 1) {
          yield return new WaitForSecondsRealtime(errorHandlingPolicy.GetSecondsToWaitBeforeNextTry());
        }

        string url = GetDownloadUrl(manifestName);
        using (IWebRequest www = WebRequest.Get(url)) {
          errorHandlingPolicy.OnBeginRequest(url);
          yield return www.Send();
          errorHandlingPolicy.OnEndRequest(url, www.error);

          if (www.isError) {
            if (!errorHandlingPolicy.OnManifestDownloadError(url, www.error)) {
              break;
            }
            continue;
          }

          string jsonText = www.text;

          if (jsonText.IsNullOrEmpty()) {
            if (!errorHandlingPolicy.OnManifestFileEmpty(url)) {
              break;
            }
            continue;
          }

          JsonObject manifestObject;
          try {
            manifestObject = ParseJson(jsonText);
          }
          catch (Exception ex) {
            Log.WriteException(ex);
            if (!errorHandlingPolicy.OnManifestParseError(url, jsonText, ex)) {
              break;
            }
            continue;
          }

          try {
            DeserializeManifest(manifestObject, errorHandlingPolicy);
          }
          catch (Exception ex) {
            Log.WriteException(ex);
            // DeserializeManifest may have assigned a partly filled dictionary before throwing.
            // Clearing it keeps isInitialized false and lets the loop condition retry when the
            // policy returns true.
            _allBundles = null;
            if (!errorHandlingPolicy.OnManifestDeserializationError(url, jsonText, ex)) {
              break;
            }
          }
        }
      }
    }

    private IEnumerator ConfigureCache(ICacheConfigurator caching) {
      while (!caching.isCacheReady) {
        yield return null;
      }
      caching.ConfigureCache(this);
    }

    /// <summary>
    /// Works in two passes: every entry is registered by name before any dependency is resolved, so
    /// a bundle may list dependencies that appear later in the array. A repeated name makes
    /// Dictionary.Add throw, which LoadManifest reports as a deserialization error.
    /// </summary>
    private void DeserializeManifest(JsonObject manifest, IErrorHandlingPolicy errorHandlingPolicy) {
      JsonArray bundles = manifest.GetArray("bundles");
      int count = bundles.Count;
      _allBundles = new Dictionary<string, IAssetBundle>();
      for (int i = 0; i != count; i++) {
        JsonObject bundle = bundles.GetObject(i);
        AssetBundleInfo info = new AssetBundleInfo(bundle);
        AssetBundleLoad value = new AssetBundleLoad(info);
        _allBundles.Add(info.name, value);
      }

      foreach (AssetBundleLoad assetBundle in _allBundles.Select((pair) => (AssetBundleLoad)pair.Value)) {
        assetBundle.Init(GetDownloadUrl(assetBundle.info.relativeUrl), GetDirectDependensies(assetBundle), errorHandlingPolicy, _coroutineObject);
      }
    }

    /// <summary>
    /// For example, base "B", relative "x.bundle" and parameters "v=2" give "B/x.bundle?v=2", while
    /// null or empty parameters give "B/x.bundle". The manifest URL is built the same way.
    /// </summary>
    private string GetDownloadUrl(string relativeUrl) {
      string getParameters = _settings.bundleUrlGetParameters;
      if (getParameters.IsNullOrEmpty()) {
        return _settings.serverBaseUrl + "/" + relativeUrl;
      }
      return _settings.serverBaseUrl + "/" + relativeUrl + "?" + getParameters;
    }

    /// <summary>
    /// Produces one entry per listed name, in manifest order, each resolved through GetBundle. A
    /// bundle with no dependencies gets an empty list, never null.
    /// </summary>
    private IList<IAssetBundle> GetDirectDependensies(IAssetBundle bundle) {
      List<IAssetBundle> dependensies = new List<IAssetBundle>();
      IList<string> directDependensies = bundle.info.directDependencies;
      if (directDependensies != null && directDependensies.Count > 0) {
        foreach (string name in directDependensies) {
          IAssetBundle dependensie = this.GetBundle(name);
          dependensies.Add(dependensie);
        }
      }
      return dependensies;
    }
  }
}
