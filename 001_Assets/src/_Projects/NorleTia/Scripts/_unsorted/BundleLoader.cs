/*
 * Downloads one asset bundle by URL and hash, retrying under an error-handling policy, and exposes
 * its state and byte progress. Load is the coroutine callers run: it lets only one caller drive
 * CoreLoad at a time and returns early once the bundle is loaded or has failed for good. CoreLoad
 * loops over attempts, waiting for connectivity, storing the bundle on success and asking the
 * policy whether to retry on error. Reset aborts any request, unloads the bundle and returns to
 * the initial state.
 */
using System.Collections;
using UnityEngine;
using NorleTia.Network.Web;
using System;
using NorleTia.ErrorHandling;

namespace NorleTia.AssetsManager
{
	class BundleLoader
	{
		protected readonly IErrorHandlingPolicy _errorHandlingPolicy;
		protected readonly long _expectedSize;

		readonly string _bundleName;
	    readonly Hash128 _hash;
		readonly string _url;
		/// <summary>
		/// Set while a Load coroutine is driving the download; other Load calls wait on it.
		/// </summary>
		bool _loadingMutex;
        IWebRequest _www;

		protected LoadState _loadState;

		public BundleLoader(string url, string bundleName, Hash128 hash, long expectedSize, IErrorHandlingPolicy errorHandlingPolicy)
		{
			_bundleName = bundleName;
			_expectedSize = expectedSize;
			_url = url;
            _hash = hash;
			_errorHandlingPolicy = errorHandlingPolicy;
		}

		public virtual bool isBundleCached
		{
			// True when the bundle is already in memory or Unity's cache holds this URL and hash
			// version.
			get { return assetBundle != null || Caching.IsVersionCached(_url, _hash); }
        }

		public AssetBundle assetBundle { get; protected set; }

		public long overallSize
		{
			get { return _expectedSize; }
		}

		public virtual long downloaded
		{
			get
			{
				if (_loadState == LoadState.Loaded)
				{
					return _expectedSize;
				}
				else if (_loadState == LoadState.Loading && _www != null)
				{
				    var progress = _www.downloadProgress;
					
					_errorHandlingPolicy.OnRequestProgress(_url, progress);
					
					// Estimated from request progress; for example, 0.25 of an expected 4000 bytes
					// gives 1000. The policy also sees each reading.
					return (long)Math.Round(progress * _expectedSize);
				}
				else
				{
					return 0;
				}
			}
		}

	    public bool inProgress
	    {
	        get { return _loadState == LoadState.Loading; }
	    }

        public string error { get; protected set; }

		public bool isCompleted
        {
            get { return _loadState == LoadState.Loaded || _loadState == LoadState.Error; }
        }

		public virtual void Reset()
		{
            Log.Trace("[ABM] Reset and Unload {0}", _bundleName);
		    _loadingMutex = false;
			if (_www != null)
			{
				_www.Abort();
			}
			if (assetBundle != null)
			{
				// Unload(true) also destroys any objects already loaded from the bundle.
				assetBundle.Unload(true);
			}

            error = null;
            assetBundle = null;
            _www = null;
			_loadState = LoadState.NotLoaded;
		}

		static void WriteWWWError(string wwwError)
		{
		    string text = wwwError;
            Log.Trace(text);
		    Log.Error("[BundleLoader] www error: " + WWWErrorByResponce.GetWWWErrorCommonText(text));
		}

		protected virtual IEnumerator CoreLoad()
		{
			while (true) {

				_loadState = LoadState.Loading;

				error = null;
				string wwwError = null;
				try
				{
					_errorHandlingPolicy.OnBeginRequest(_url);

					if (Platform.internetReachability == NetworkReachability.NotReachable)
					{
						yield return Platform.WaitForInternetConnection();
					}

					using (var webRequest = WebRequest.GetAssetBundle(_url, _hash, 0))
					{
                        _www = webRequest;

						Log.Trace("Load bundle: {0}", _bundleName);

						yield return webRequest.Send();
		                _www = null;

		                wwwError = webRequest.error;
						// A Reset during the request sets NotLoaded, so the result is dropped and
						// the loop ends without storing a bundle.
						if (_loadState == LoadState.NotLoaded)
							break;

		                if (string.IsNullOrEmpty(wwwError))
		                {
		                    Log.Trace("Bundle loaded: {0}", _bundleName);
		                    assetBundle = webRequest.assetBundle;
		                    _loadState = LoadState.Loaded;
		                    break;
		                }
					}
                }
                finally
                {
					_errorHandlingPolicy.OnEndRequest(_url, wwwError);
					if (!string.IsNullOrEmpty(wwwError))
						Log.Trace("Load bundle: {0} FAILED! Error: {1}", _bundleName, wwwError);
                }

                WriteWWWError(wwwError);

				// The policy decides retries: false records the error and ends in Error, while
				// true resets to NotLoaded and waits before the next attempt.
				if (!_errorHandlingPolicy.OnBundleDownloadError(_url, wwwError))
				{
				    error = wwwError;
					_loadState = LoadState.Error;
					break;
				}

				_loadState = LoadState.NotLoaded;
				
				var timeForWaitInSeconds = _errorHandlingPolicy.GetSecondsToWaitBeforeNextTry();
		        if (timeForWaitInSeconds > 0)
		        {
					yield return new WaitForSecondsRealtime(timeForWaitInSeconds);
				}
			}
		}

		public IEnumerator Load()
		{
			// Error also counts as completed, so a failed loader does not retry from Load until
			// Reset.
			if (isCompleted)
                yield break;
            while (_loadingMutex)
            {
	            yield return null;
            }

            // Checked again because another caller may have finished the load while this one
            // waited.
            if (isCompleted)
	            yield break;

            _loadingMutex = true;

            try
            {
                if (_loadState == LoadState.NotLoaded)
                {
                    yield return CoreLoad();
                }
                else if (_loadState == LoadState.Loading)
                {
                    while (inProgress)
                    {
	                    yield return null;
                    }
                }
            }
			finally
			{
				// Released even when the iterator is disposed early, so callers waiting on the
				// flag can proceed.
				_loadingMutex = false;
			}
		}

		protected enum LoadState
		{
			NotLoaded,
			Loading,
			Loaded,
			Error,
		}
	}
}
