using System;
using UnityEngine;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Legacy
    /// </summary>
    public interface IAssetBundle : ILoadProgress
    {
        /// <summary>
        /// true, если бандл был взят из кэша
        /// </summary>
        bool isBundleCached { get; }

        /// <summary>
        /// Загруженный бандл
        /// </summary>
        AssetBundle assetBundle { get; }

        /// <summary>
        /// Информация о бандле
        /// </summary>
        IAssetBundleInfo info { get; }


        /// <summary>
        /// Загружает бандл и увеличивает ему счетчик ссылок на 1
        /// </summary>
        /// <param name="onComplete"></param>
        void LoadAndRetain(Action<IAssetBundle> onComplete = null);

        /// <summary>
        /// Увеличивает счетчик ссылок на бандл на 1
        /// </summary>
        void Retain();

        /// <summary>
        /// Уменьшает счетчик ссылок на бандл на 1 и выгружает его метадату
        /// </summary>
        void Unload();

        /// <summary>
        /// Текущее количество ссылок на бандл
        /// </summary>
        int refCount { get; }
    }
}
