/*
 * Parses a JSON manifest's "bundles" array into a map from name to bundle info and resolves
 * dependencies through it. A missing array, a null entry or an unknown bundle name throws. Two
 * entries with the same name make Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NorleTia.JSON;
using JetBrains.Annotations;

namespace NorleTia.AssetsManager
{
    public class BundleManifest
    {
        private readonly Dictionary<string, AssetBundleInfo> _allBundles;

        public BundleManifest([NotNull] JsonObject manifest)
        {
            JsonArray bundles = manifest.GetArray("bundles");
            if (bundles == null)
                throw new InvalidOperationException("Field 'bundles' not set in manifest");
            int count = bundles.Count;
			_allBundles = new Dictionary<string, AssetBundleInfo>();
            for (int i = 0; i != count; i++)
            {
                JsonObject bundle = bundles.GetObject(i);
                if (bundle == null)
                    throw new InvalidOperationException("Bundle info is null");
                var assetBundleInfo = new AssetBundleInfo(bundle);
                _allBundles.Add(assetBundleInfo.name, assetBundleInfo);
            }
        }

        [NotNull]
        public static BundleManifest LoadFromFile([NotNull] string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            // ReadAllText loads the whole file; a file with no text is rejected before parsing.
            string jsonStr = File.ReadAllText(fileName);
            if (jsonStr.IsNullOrEmpty())
                throw new ArgumentException("File is empty", "fileName");
            var manifest = new JsonObject(jsonStr);
            return new BundleManifest(manifest);
        }

        [NotNull]
        public HashSet<AssetBundleInfo> GetBundlesAndAllDependencies(params string[] bundleNames)
        {
            // Names are resolved when the queue is built, so an unknown starting name throws
            // before the traversal begins.
            var bundlesToLoad = new Queue<AssetBundleInfo>(bundleNames.Select(GetBundle));
            var result = new HashSet<AssetBundleInfo>();

            // Breadth-first walk; skipping bundles already in the result stops cycles. For
            // example, A→B, B→C, C→A ends with {A, B, C}.
            while (bundlesToLoad.Count != 0)
            {
                AssetBundleInfo curBundle = bundlesToLoad.Dequeue();
                if (result.Contains(curBundle))
                    continue;
                result.Add(curBundle);
                GetDirectDependensies(curBundle).ForEach(bundlesToLoad.Enqueue);
            }

            return result;
        }

        [NotNull]
        public List<AssetBundleInfo> GetDirectDependensiesFromBundles(params string[] bundleNames)
        {
            // Gives direct dependencies only; Distinct removes dependencies shared by several
            // requested bundles.
            return bundleNames.SelectMany(GetDirectDependensies).Distinct().ToList();
        }

        [NotNull]
        public List<AssetBundleInfo> GetDirectDependensies([NotNull] string bundleName)
        {
            return GetDirectDependensies(GetBundle(bundleName));
        }

        [NotNull]
        public List<AssetBundleInfo> GetDirectDependensies([NotNull] AssetBundleInfo bundle)
        {
            return bundle.directDependencies.Select(GetBundle).ToList();
        }

        [NotNull]
        public AssetBundleInfo GetBundle([NotNull] string bundleName)
        {
            AssetBundleInfo info;
            // A key stored with a null info is treated the same as a missing key. The name is
            // traced before the throw, because the exception message does not include it.
            if (_allBundles.TryGetValue(bundleName, out info) && info != null)
                return info;
            Log.Trace("Bundle name: {0}", bundleName);
            throw new KeyNotFoundException("Bundle not found");
        }
    }
}
