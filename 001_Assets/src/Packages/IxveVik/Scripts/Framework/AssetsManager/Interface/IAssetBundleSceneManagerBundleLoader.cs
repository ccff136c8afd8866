using System;
using JetBrains.Annotations;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Обертка над бандлами - контролирует их загрузку, а также хранит дополнительную информацию
    /// </summary>
    [PublicAPI]
    public interface IAssetBundleSceneManagerBundleLoader
    {
        /// <summary>
        /// Вызывается когда загрузка была завершена
        /// </summary>
        event Action OnLoadComplete;

        /// <summary>
        /// Вызывается когда загрузка была завершена, но произошли ошибки
        /// </summary>
        event Action OnLoadWithErrors;

        /// <summary>
        /// Сколько байт было загружено
        /// </summary>
        long downloaded { get; }

        /// <summary>
        /// Размер запрашиваемого бандла
        /// </summary>
        long overallSize { get; }

        /// <summary>
        /// Загружен ли бандл (запрос может быть не отсылался)
        /// </summary>
        bool isCompleted { get; }

        /// <summary>
        /// Есть ли ошибку (загрузки)
        /// </summary>
        bool hasErrors { get; }

        /// <summary>
        /// Сбрасывает все данные о запросе, меняет флаг состояния, чтобы тот отправился еще раз.
        /// Только если загрузка не завершена.
        /// </summary>
        void Unload();
    }
}
