/*
 * Supplies the platform folder name used in the server base URL. GetPlatformName does not read its
 * settings argument and returns "android" for every settings object and runtime.
 */
using UnityEngine;

namespace NorleTia.AssetsManager {
  public static class AssetBundlePlatformDetector {
    private const string NAME_IOS = "ios";
    private const string NAME_ANDROID = "android";
    private const string NAME_OSX = "standaloneosxintel";
    private const string NAME_WINDOWS = "standalonewindows";
    private const string NAME_WEBGL = "webgl";

    public static string GetPlatformName(this AssetBundleManagerSettings s) {
      return GetRuntimePlatformName();
    }

    private static string GetRuntimePlatformName() {
      return NAME_ANDROID;
    }
  }
}
