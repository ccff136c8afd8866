using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Сущность, хранящая информацию о бандле, который применяется в процессе загрузки.
    /// </summary>
    public interface IAssetBundleInfo
    {
        /// <summary>
        /// Имя бандла (без гет параметров)
        /// </summary>
        string name { get; }

        /// <summary>
        /// Размер
        /// </summary>
        long size { get; }

        /// <summary>
        /// Относительный путь (в манифесте), в том числе с гет параметрами
        /// </summary>
        string relativeUrl { get; }

        /// <summary>
        /// Хеш сериализованный
        /// </summary>
        Hash128 hash { get; }

        /// <summary>
        /// md5 хеш файла бандла
        /// </summary>
        string md5 { get; }

        /// <summary>
        /// Прямые зависимости. Имена ассетов без указания папки и расширения.
        /// C:/Users/User/SomeName.asset - так указывать нельзя. Только SomeName.
        /// </summary>
        IList<string> directDependencies { get; }

        /// <summary>
        /// Произвольное мета-поле.
        /// </summary>
        string meta { get; }
    }
}
