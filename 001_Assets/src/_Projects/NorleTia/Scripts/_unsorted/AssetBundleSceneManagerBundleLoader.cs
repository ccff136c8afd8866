/*
 * Groups several asset bundles into one load with a shared progress report. Names are added first,
 * then resolved through the bundle manager and deduplicated. LoadAndRetain starts each bundle and
 * a coroutine that updates the progress bar every frame until all bundles complete, after which
 * exactly one of OnLoadComplete or OnLoadWithErrors fires. Handlers therefore need to be attached
 * before LoadAndRetain is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using NorleTia.Interface;

namespace NorleTia.AssetsManager
{
	class AssetBundleSceneManagerBundleLoader : IAssetBundleSceneManagerBundleLoader
	{
		readonly List<IAssetBundle> _progresses = new List<IAssetBundle>();
		readonly IProgressBar _progressBar;
		readonly IAssetBundleManager _assetBundleManager;

		/// <summary>
		/// Baseline captured by LoadAndRetain so that progress counts only bytes fetched after the
		/// call. Example: bundles sized 30 and 70, with 30 already counted, give a baseline of
		/// 1+30=31, so overallSize is 1+100-31=70 and downloaded runs from 0 up to 70.
		/// </summary>
		long _tweakDownloaded;

		public event Action OnLoadComplete;

		public event Action OnLoadWithErrors;

		public long downloaded
		{
            get { return 1 + _progresses.Sum(x => x.downloaded) - _tweakDownloaded; }
		}

	    public long bundleDownloaded { get { return _progresses.Sum(x => x.bundleDownloaded); } }

	    public IList<IAssetBundle> dependencies
		{
			get
			{
				IList<IAssetBundle> result = new List<IAssetBundle>();
				_progresses.ForEach(progress =>
				{
					var dependenciesForProgress = progress.dependencies;
					dependenciesForProgress.ForEach(x => {
						if(!result.Contains(x))
							result.Add(x);
					});
				});

				return result;
			}
		}

		public long overallSize
		{
            get { return 1 + _progresses.Sum(x => x.overallSize)- _tweakDownloaded; }
		}

		public long bundleSize
		{
			get { return _progresses.Sum(x => x.bundleSize); }
		}

		public bool isCompleted
		{
            get { return _progresses.All(x => x.isCompleted); }
		}

		public bool hasErrors
		{
            // True if any bundle reports a non-empty error.
            get { return !_progresses.All(x => x.error.IsNullOrEmpty()); }
		}

		public AssetBundleSceneManagerBundleLoader([CanBeNull] IProgressBar progressBar, IAssetBundleManager assetBundleManager)
		{
			_progressBar = progressBar;
			_assetBundleManager = assetBundleManager;
		}

		void Add([NotNull] IAssetBundle bundle)
		{
			if (bundle == null)
				throw new ArgumentNullException("bundle");

			// Duplicates are skipped so each bundle is loaded and unloaded once per loader.
			if (_progresses.Contains(bundle))
				return;

			_progresses.Add(bundle);
		}

		public void Add(string bundleName)
		{
			var bundle = _assetBundleManager.GetBundle(bundleName);
			if (bundle == null)
			{
				Log.Error("Bundle not found: {0}", bundleName);
                throw new ArgumentException("Bundle not found: " + bundleName, "bundleName");
			}
			
			Add(bundle);
		}

		public void Add([NotNull] IEnumerable<string> bundleNames)
		{
			if (bundleNames == null)
				throw new ArgumentNullException("bundleNames");

			bundleNames.ForEach(Add);
		}

		public void Unload()
		{
			_progresses.ForEach(x => x.Unload());
		}

		void UpdateProgressBar()
		{
			if (_progressBar == null)
				return;

		    // The byte counts shown include the deduplicated dependencies, while the fraction
		    // comes from downloaded over overallSize.
		    var dependenciesCopy = dependencies;
		    var downloadedForBundleOnly = bundleDownloaded + dependenciesCopy.Sum(x => x.bundleDownloaded);
            var bundleSizeOnly = bundleSize + dependenciesCopy.Sum(x => x.bundleSize);
            var progress = (double)downloaded / (double)overallSize;
		    _progressBar.SetProgress((float)progress, downloadedForBundleOnly, bundleSizeOnly);
		}

		IEnumerator Update()
		{
			while (!isCompleted)
			{
				UpdateProgressBar();
				yield return null;
			}
			UpdateProgressBar();

			OnDone();
		}

		void OnDone()
		{
			if (hasErrors)
				OnLoadWithErrors.Fire();
			else
				OnLoadComplete.Fire();
		}

		public void LoadAndRetain()
		{
			// The baseline must be read before loading starts; otherwise bytes from this load
			// would be subtracted from its own progress.
			_tweakDownloaded = downloaded;
			_progresses.ForEach(x => x.LoadAndRetain());

			CoroutineHelper.Start(Update());
		}
	}
}
