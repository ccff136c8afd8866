using System;
using System.Collections;
using UnityEngine;

namespace NorleTia.Network.Web
{
    /// <summary>
    /// Интерфейс обертки над www запросами.
    /// </summary>
    public interface IWebRequest : IDisposable
    {
        /// <summary>
        /// Прогрес загрузки. 0 - ни чего не загружено. 1 - все загружено.
        /// </summary>
        float downloadProgress { get; }

        /// <summary>
        /// Готов ли запрос.
        /// </summary>
        bool isDone { get; }

        /// <summary>
        /// Есть ли ошибки у запроса.
        /// </summary>
        bool isError { get; }

        /// <summary>
        /// Ошибки запроса. Если <see cref="isError"/> равно false - ошибки нет и пустая строка.
        /// </summary>
        string error { get; }

        /// <summary>
        /// Сырой результат запроса.
        /// </summary>
        string text { get; }

        /// <summary>
        /// Загруженный AssetBandle. Если запрос не AssetBundle - null.
        /// </summary>
        AssetBundle assetBundle { get; }


        /// <summary>
        /// Не блокирующий мителод отправки запроса.
        /// </summary>
        /// <returns>Корутину с запросом.</returns>
        IEnumerator Send();

        /// <summary>
        /// Отменяет выполнение запроса.
        /// </summary>
        void Abort();
    }
}
