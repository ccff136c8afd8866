/*
 * Sizes Unity's global asset bundle cache. The cache limit is the summed info size of all the
 * manager's bundles times a multiplier; compression is turned on and the expiration delay is set.
 * For example, bundles totalling 200 units with a multiplier of 2 give a limit of 400.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.AssetsManager
{
    public class DefaultCacheConfigurator : ICacheConfigurator
    {
        private readonly int _expirationDelay;
        private readonly int _sizeMultiplier;

        public DefaultCacheConfigurator(int expirationDelay, int sizeMultiplier)
        {
            _expirationDelay = expirationDelay;
            _sizeMultiplier = sizeMultiplier;
        }

        public virtual void ConfigureCache([NotNull] IAssetBundleManager manager)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            if (manager.allBundles == null)
                throw new InvalidOperationException("manager.allBundles == null");
            // The sum is a long, and the long times int product stays long, so large totals do not
            // overflow int.
            long allBundlesSize = manager.allBundles.Sum(x => x.Value.info.size);
            SetupCacheSize(allBundlesSize);
        }

        public bool isCacheReady
        {
            get { return Caching.ready; } 
        }

        protected virtual void SetupCacheSize(long allBundlesSize)
        {
            Caching.expirationDelay = _expirationDelay;
            Caching.compressionEnabled = true;
            Caching.maximumAvailableDiskSpace = allBundlesSize*_sizeMultiplier;
        }
    }
}
