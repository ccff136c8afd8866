/*
 * An asset that supplies the manager's server location and manifest name. The server base URL
 * joins the effective assets URL, the platform name and a debug or release suffix chosen by
 * Debug.isDebugBuild, with no separator added: "root/" + "android" + "_dev" gives
 * "root/android_dev". The manifest name embeds the serialized version, so version "3" gives
 * "manifest_v3.json". These settings are always ready and add no URL query parameters.
 */
using System;
using UnityEngine;

namespace NorleTia.AssetsManager {
  [CreateAssetMenu(fileName = "AssetBundleManagerSettings", menuName = "IxveVik/AssetsBundle/Manager Settings")]
  public class AssetBundleManagerSettings : ScriptableObject, IAssetBundleManagerSettings {
    [SerializeField] protected string _assetsUrl;
    [SerializeField] protected string _debugSuffix;
    [SerializeField] protected string _releaseSuffix;
    [SerializeField] protected bool _useEditorPlatforms;
    [SerializeField] protected string _version;

    /// <summary>
    /// A runtime override that is not serialized; when it is null or empty, the serialized
    /// _assetsUrl is used.
    /// </summary>
    private string _overridedAssetsUrl;

    public string assetsUrl {
      get { return !_overridedAssetsUrl.IsNullOrEmpty() ? _overridedAssetsUrl : _assetsUrl; }
      set {
        // Assigning the value already in effect changes nothing, and assigning null or empty
        // clears the override so the getter falls back to _assetsUrl.
        if (value == assetsUrl) {
          return;
        }
        _overridedAssetsUrl = value;
      }
    }

    public bool useEditorPlatforms {
      get { return _useEditorPlatforms; }
      set { _useEditorPlatforms = value; }
    }

    public string serverBaseUrl {
      get { return assetsUrl + AssetBundlePlatformDetector.GetPlatformName(this) + GetSuffix(); }
    }

    public string manifestName {
      get { return string.Format("manifest_v{0}.json", _version); }
    }

    bool IAssetBundleManagerSettings.isReady { get { return true; } }


    string IAssetBundleManagerSettings.bundleUrlGetParameters { get { return null; } }

    public string GetVersion() {
      return _version;
    }

    public void SetVersion(string version) {
      _version = version;
    }

    public string GetSuffix() {
      return Debug.isDebugBuild ? _debugSuffix : _releaseSuffix;
    }
  }
}
