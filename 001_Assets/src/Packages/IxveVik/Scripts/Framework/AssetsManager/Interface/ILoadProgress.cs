using System.Collections.Generic;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// overallSize and downloaded include dependencies. bundleSize and bundleDownloaded cover this
    /// bundle alone. Example: a 10 MB bundle with two 5 MB dependencies reports overallSize 20 MB
    /// and bundleSize 10 MB.
    /// </summary>
    public interface ILoadProgress
    {
        /// <summary>
        /// Подгружается ли бандл прямо сейчас
        /// </summary>
        bool inProgress { get; }

        /// <summary>
        /// Готов ли бандл к работе
        /// </summary>
        bool isCompleted { get; }

        /// <summary>
        /// Сообщение об ошибке. Если null или пустая строка. значит бандл готов.
        /// </summary>
        string error { get; }

        /// <summary>
        /// Размер контента, который нужно подгрузить (включая размер зависимостей)
        /// </summary>
        long overallSize { get; }
        
        /// <summary>
        /// Размер контента, который уже подгружен (включая размер зависимостей)
        /// </summary>
        long downloaded { get; }
        
        
        /// <summary>
        /// Размер бандла, загруженного с сервера
        /// </summary>
        long bundleSize { get; }
        
        /// <summary>
        /// Размер бандла, который уже подгружен 
        /// </summary>
        long bundleDownloaded { get; }
        

        /// <summary>
        /// Список всех зависимостей
        /// </summary>
        IList<IAssetBundle> dependencies { get; }
    }
}
