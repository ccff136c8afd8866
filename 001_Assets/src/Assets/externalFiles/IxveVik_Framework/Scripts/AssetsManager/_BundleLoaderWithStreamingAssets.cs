/*
 * BundleLoader that prefers a copy of the bundle packed into StreamingAssets and otherwise defers
 * to the base download path. The relative file name and whether that file exists are fixed once at
 * construction. When the file exists, the bundle counts as cached and CoreLoad reads it locally.
 * If the local load yields no bundle, the state is reset and loading falls back to the base path.
 * While a local load runs, downloaded turns its 0–1 progress into bytes.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using DownloadHandler = UnityEngine.Networking.DownloadHandler;
using UnityWebRequest = UnityEngine.Networking.UnityWebRequest;

namespace NorleTia.AssetsManager
{
    class BundleLoaderWithStreamingAssets : BundleLoader
    {
        private readonly string _filename;
        private readonly bool _isFileExistsInStreamingAssets;
        private AssetBundleCreateRequest _assetBundleLoad;

        public BundleLoaderWithStreamingAssets(string url, string bundleName, Hash128 hash, long expectedSize,
            IErrorHandlingPolicy errorHandlingPolicy)
            : base(url, bundleName, hash, expectedSize, errorHandlingPolicy)
        {
            _filename = GetFileName(url, bundleName);
            _isFileExistsInStreamingAssets = BetterStreamingAssets.FileExists(_filename);
        }

        public override bool isBundleCached
        {
            // True whenever the local copy exists, even if nothing was ever downloaded.
            get { return _isFileExistsInStreamingAssets || base.isBundleCached; }
        }

        public override long downloaded
        {
            get
            {
                // Progress is also reported to the error policy on every read. For example, 0.25
                // progress with an expected size of 4000 reports 1000.
                if (_loadState == LoadState.Loading && _assetBundleLoad != null)
                {
                    float r = _assetBundleLoad.progress;
                    _errorHandlingPolicy.OnRequestProgress(_filename, r);
                    return (long) Math.Round(r*_expectedSize);
                }
                return base.downloaded;
            }
        }

        /// <summary>
        /// The file name is the last url segment with its query removed, placed under the bundle
        /// name's folders. For example, url "a/data/x7?v=2" with bundle "ui/hud" gives "ui/x7". A
        /// bundle name without '/' adds no folder.
        /// </summary>
        private static string GetFileName(string url, string bundleName)
        {
            string[] split = url.Split('/');
            split = split[split.Length - 1].Split('?');
            string result = split[0];
            string[] bundleNameSplit = bundleName.Split('/');
            var s = new StringBuilder(string.Empty);
            for (int i = 0; i < bundleNameSplit.Length - 1; i++)
            {
                s.Append(bundleNameSplit[i]);
                s.Append('/');
            }
            s.Append(result);
            return s.ToString();
        }

        protected override IEnumerator CoreLoad()
        {
            if (!_isFileExistsInStreamingAssets)
                yield return base.CoreLoad();
            else
                yield return LoadfromStreamingAssets();
        }

        private IEnumerator LoadfromStreamingAssets()
        {
            // The state and error are reset before the request, so a retried load does not carry
            // stale values.
            _loadState = LoadState.Loading;
            error = null;
            _assetBundleLoad = BetterStreamingAssets.LoadAssetBundleAsync(_filename);
            yield return _assetBundleLoad;
            assetBundle = _assetBundleLoad.assetBundle;
            if (assetBundle == null)
            {
                // The state goes back to NotLoaded before the base load, so the fallback starts
                // from a clean state.
                _loadState = LoadState.NotLoaded;
                Log.Error("Failed to load AssetBundle from streamingAssets '{0}'. Loading from server", _filename);
                yield return base.CoreLoad();
            }
            else
            {
                _loadState = LoadState.Loaded;
            }
        }
    }
}
