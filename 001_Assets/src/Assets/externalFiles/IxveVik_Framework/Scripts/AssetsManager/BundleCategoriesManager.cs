/*
 * Groups the manager's bundles by category and builds loaders for them. At construction, each
 * declared category gets a list, and each bundle whose meta resolves to a category is added to it.
 * Loaders come either from explicit bundle names or from the bundles of given categories that are
 * not yet cached. Several bundles load through one ParallelLoadContainer, weighted by bundle size.
 */
using System;
using System.Collections.Generic;
using NorleTia.Loading;

namespace NorleTia.AssetsManager
{
    public class BundleCategoriesManager
    {
        private readonly IAssetBundleManager _manager;
        private Dictionary<string, List<IAssetBundle>> _categoriesBundles;
        private IBundleMetaCategories _bundleMeta;

        public BundleCategoriesManager(IAssetBundleManager manager, IBundleMetaCategories bundleMeta)
        {
            _manager = manager;
            _bundleMeta = bundleMeta;
            // Categories are built from allBundles at once, so an uninitialized manager is
            // rejected here.
            if (!manager.isInitialized)
                throw new InvalidOperationException("[BundleCategoriesManager] manager should be initialized");
            InitBundlesCategories();
        }

        public IAssetBundleManager manager
        {
            get { return _manager; }
        }

        public ILoader CreateLoaderForBundle(string name)
        {
            return new BundleInGameLoader(_manager.allBundles[name]);
        }

        public ILoader CreateLoaderForBundles(string[] names)
        {
            var bundles = new List<IAssetBundle>();
            foreach (var name in names)
                bundles.Add(_manager.allBundles[name]);
            return CreateLoaderForBundles(bundles);
        }

        /// <summary>
        /// The loaders and weights lists line up by index, and each weight is the bundle's info
        /// size. For example, bundles of 10 and 30 units get weights 10 and 30.
        /// </summary>
        private ILoader CreateLoaderForBundles(IList<IAssetBundle> needToCacheBundles)
        {
            var loaders = new List<ILoader>();
            var weights = new List<float>();
            foreach (var bundle in needToCacheBundles)
            {
                loaders.Add(new BundleInGameLoader(bundle));
                weights.Add(bundle.info.size);
            }
            return new ParallelLoadContainer(loaders, weights);
        }

        /// <summary>
        /// Returns null, not an empty loader, when every bundle of these categories is already
        /// cached, so callers must check for null.
        /// </summary>
        public ILoader TryGetCacheLoaderForTypes(params string[] types)
        {
            List<IAssetBundle> notCachedBundles = GetNotCachedBundlesForTypes(types);
            if (notCachedBundles.Count == 0)
                return null;
            return CreateLoaderForBundles(notCachedBundles);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a type not declared in
        /// categories. Passing the same type twice lists its bundles twice.
        /// </summary>
        public List<IAssetBundle> GetNotCachedBundlesForTypes(params string[] types)
        {
            var needToCacheBundles = new List<IAssetBundle>();
            foreach (var type in types)
            {
                var catBundles = _categoriesBundles[type];
                foreach (IAssetBundle bundle in catBundles)
                    if (!bundle.isBundleCached)
                        needToCacheBundles.Add(bundle);
            }
            return needToCacheBundles;
        }

        private void InitBundlesCategories()
        {
            _categoriesBundles = new Dictionary<string, List<IAssetBundle>>();
            // Pre-creating every declared category means a category with no bundles yields an
            // empty list rather than a missing key. A category declared twice makes Add throw.
            _bundleMeta.categories.ForEach(categorie=> _categoriesBundles.Add(categorie, new List<IAssetBundle>()));
            foreach (var b in _manager.allBundles)
            {
                string bundleMeta = b.Value.info.meta;
                if (string.IsNullOrEmpty(bundleMeta))
                    continue;
                string category = _bundleMeta.GetCategoryFromMeta(bundleMeta);
                // Bundles with empty meta or no resolved category are skipped. A category missing
                // from the declared list throws KeyNotFoundException below.
                if (string.IsNullOrEmpty(category))
                    continue;
                _categoriesBundles[category].Add(b.Value);
            }
        }
    }
}
