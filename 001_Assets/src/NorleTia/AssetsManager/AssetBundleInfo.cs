/*
 * Holds the manifest description of one asset bundle, read from a JSON object by key: name, byte
 * size, relative URL, MD5 string, Unity Hash128, a metadata string and the names of directly
 * required bundles. Properties are set only by the constructors.
 */
using NorleTia.JSON;
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.AssetsManager {
  [System.Diagnostics.DebuggerDisplay("{name}")]
  public sealed class AssetBundleInfo : IAssetBundleInfo {
    private const string KEY_NAME = "name";
    private const string KEY_SIZE = "size";
    private const string KEY_URL = "url";
    private const string KEY_MD5 = "md5";
    private const string KEY_HASH = "hash";
    private const string KEY_DIRECT_DEPENDENCIES = "directDependencies";
    private const string KEY_META = "meta";
    public string name { get; private set; }
    public long size { get; private set; }
    public string relativeUrl { get; private set; }
    public Hash128 hash { get; private set; }
    public string md5 { get; private set; }

    /// <summary>
    /// Never null: the default constructor sets the shared empty array, and the JSON constructor
    /// passes that array as the fallback for a missing directDependencies entry.
    /// </summary>
    [NotNull]
    public IList<string> directDependencies { get; private set; }

    public string meta { get; private set; }

    /// <summary>
    /// One shared zero-length array serves every instance that has no dependencies.
    /// </summary>
    private static readonly string[] EmptyArray = new string[0];

    public AssetBundleInfo() {
      directDependencies = EmptyArray;
    }

    public AssetBundleInfo(IObject obj) {
      name = obj.GetString(KEY_NAME);
      size = obj.GetInt64(KEY_SIZE);
      relativeUrl = obj.GetString(KEY_URL);
      md5 = obj.GetString(KEY_MD5);
      // The hash is stored as text and parsed here; the loader passes it on together with the name
      // and size.
      hash = Hash128.Parse(obj.GetString(KEY_HASH));
      directDependencies = obj.GetStringArray(KEY_DIRECT_DEPENDENCIES, EmptyArray);
      meta = obj.GetString(KEY_META);
    }
  }
}
