using System.Collections.Generic;
using JetBrains.Annotations;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Менеджер бандлов, он следит за обновлением манифеста и всеми вспомогательными сущностями.
    /// </summary>
    public interface IAssetBundleManager
    {
        /// <summary>
        /// Проинициализирован ли менеджер.
        /// </summary>
        bool isInitialized { get; }

        /// <summary>
        /// Список всех бандлов, он же манифест
        /// </summary>
        [CanBeNull]
        IDictionary<string, IAssetBundle> allBundles { get; }
    }
}
