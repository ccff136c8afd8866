/*
 * Looks up a bundle by name. Missing arguments or a manager whose allBundles is still null throw.
 * An unknown name returns null rather than throwing, so callers must check the result.
 */
using System;
using JetBrains.Annotations;

namespace NorleTia.AssetsManager
{
    public static class AssetBundleManagerExtension
    {
        public static IAssetBundle GetBundle([NotNull] this IAssetBundleManager manager, [NotNull] string name)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            if (manager.allBundles == null)
                throw new InvalidOperationException("[ABM] Manager not initialized!");
            if (string.IsNullOrEmpty(name)) 
                throw new ArgumentException("Value cannot be null or empty.", "name");
            IAssetBundle ret;
            return manager.allBundles.TryGetValue(name, out ret) ? ret : null;
        }
    }
}
