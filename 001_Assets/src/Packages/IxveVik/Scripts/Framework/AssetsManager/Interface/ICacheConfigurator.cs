/*
 * Contract that prepares the cache for an asset bundle manager and reports when the cache is
 * ready.
 */
namespace NorleTia.AssetsManager
{
    public interface ICacheConfigurator
    {
        bool isCacheReady { get; }
        void ConfigureCache(IAssetBundleManager manager);
    }
}
