/*
 * Adapts a single bundle to the ILoader interface. StartLoad retains the bundle and loads it. On
 * completion the loader marks itself done, raises OnLoaded, and then unloads its retain in a
 * finally block, so the release happens even if a handler throws. Dispose releases the retain if
 * the load never finished. The _retained flag makes both release paths safe to repeat.
 */
using System;
using NorleTia.Loading;

namespace NorleTia.AssetsManager
{
    //wrap bundle load and error handling
    public class BundleInGameLoader : ILoader
    {
        private readonly IAssetBundle _bundle;
        private bool _retained;
        private bool _loadingFinished;
        public event Action<ILoader> OnLoaded;

        public BundleInGameLoader(IAssetBundle bundle)
        {
            _bundle = bundle;
        }

        public IAssetBundle bundle
        {
            get { return _bundle; }
        }

        public void StartLoad()
        {
            _retained = true;
            _bundle.LoadAndRetain(LoadCompleteHandler);
        }

        public bool isDone
        {
            get { return _loadingFinished; }
        }

        public float progress
        {
            get
            {
                if (_loadingFinished)
                    return 1f;
                // The float cast avoids integer division; for example 512 of 1024 gives 0.5. An
                // overallSize of zero yields NaN or infinity rather than an exception.
                return (float) _bundle.downloaded/_bundle.overallSize;
            }
        }

        public float progressWeightMultiplier
        {
            get { return 1f; }
        }

        public void Dispose()
        {
            ReleaseBundle();
        }

        private void LoadCompleteHandler(IAssetBundle b)
        {
            _loadingFinished = true;
            try
            {
                OnLoaded.Fire(this);
            }
            finally
            {
                ReleaseBundle();
            }
        }

        private void ReleaseBundle()
        {
            if (!_retained)
                return;
		    _bundle.Unload();
            _retained = false;
        }
    }
}
