namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Bundle manager whose initialization is started explicitly by calling Init. The caching
    /// policy may be omitted as null.
    /// </summary>
    public interface IABManagerManualInit : IAssetBundleManager
    {
        /// <summary>
        /// Идет ли процесс инициализации
        /// </summary>
        bool initInProgress { get; }

        /// <summary>
        /// Точка входа для инициализации менеджера
        /// </summary>
        void Init(IErrorHandlingPolicy errorHandlingPolicy, ICacheConfigurator cachingPolicy = null);
    }
}
