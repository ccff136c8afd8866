using System.Collections;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Отвечает за загрузку бандла
    /// </summary>
    public interface IBundleLoader
    {
        /// <summary>
        /// Загружен ли бандл из кеша
        /// </summary>
        bool isBundleCached { get; } 

        /// <summary>
        /// Объем данных для закачки
        /// </summary>
        long overallSize { get; }

        /// <summary>
        /// Сколько было закачено 
        /// </summary>
        long downloaded { get; }

        /// <summary>
        /// Идет ли процесс закачки 
        /// </summary>
        bool inProgress { get; }

        /// <summary>
        /// Не пусто, если произошла ошибка 
        /// </summary>
        string error { get; }

        /// <summary>
        /// Закончена ли работа 
        /// </summary>
        bool isCompleted { get; }


        /// <summary>
        /// Сбрасывает состояние, чтобы бандл мог быть загружен скова 
        /// </summary>
        void Reset();

        /// <summary>
        /// Загрузка 
        /// </summary>
        IEnumerator Load();
    }
}
