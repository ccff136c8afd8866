using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Network.Web
{
    /// <summary>
    /// Фабрика запросов.
    /// </summary>
    public interface IWebRequestFactory
    {
        /// <summary>
        /// Запросить AssetBundle.
        /// </summary>
        /// <param name="uri">Адрес, включая приставку макро URL. Пример: file://, jar:file://, jar:assets://, http://, https://</param>
        /// <returns>Подготовленный запрос.</returns>
        IWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc);

        /// <summary>
        /// Запросить ресурс.
        /// </summary>
        /// <param name="url">Адрес.</param>
        /// <returns>Подготовленный запрос.</returns>
        IWebRequest Get(string url);

        /// <summary>
        /// Отправить данные на сервер.
        /// </summary>
        /// <param name="url">Адрес.</param>
        /// <param name="postData">Данные</param>
        /// <returns>Подготовленный запрос.</returns>
        IWebRequest Post(string url, byte[] postData, Dictionary<string, string> headers);
    }
}
