using System;

namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Receives callbacks for every manager request. Each error callback decides what happens next:
    /// true tries again, false gives up. Manifest failures are reported by stage, so a policy can
    /// treat each one differently: a download error, an empty body, a JSON parse error, and then a
    /// deserialization error with bad fields. GetSecondsToWaitBeforeNextTry sets the pause between
    /// attempts. OnInitSuccess is meant only for a manifest that passes every stage.
    /// </summary>
    public interface IErrorHandlingPolicy
    {
        /// <summary>
        /// Вызывается перед запросом любого ресурса
        /// </summary>
        void OnBeginRequest(string url);
        /// <summary>
        /// Вызывается по окончанию загрузки. errorOrNull == null, если ошибки не было
        /// </summary>
        void OnEndRequest(string url, string errorOrNull);
        /// <summary>
        /// Вызывается, когда страница загрузилась на progress процентов
        /// </summary>
        void OnRequestProgress(string url, float progress);

        /// <summary>
        /// Сколько секунд ждать до следующего обращения к серверу
        /// </summary>
        float GetSecondsToWaitBeforeNextTry();
        /// <summary>
        /// Вызывается, когда при загрузке бандла произошла ошибка
        /// </summary>
        /// <param name="url">url бандла</param>
        /// <param name="error">сообщение об ошибке</param>
        /// <returns>True - пробовать еще, false - разорвать соединение</returns>
        bool OnBundleDownloadError(string url, string error);

        /// <summary>
        /// Вызывается, когда при загрузке манифеста произошла ошибка
        /// </summary>
        /// <param name="url">url манифеста</param>
        /// <param name="error">сообщение об ошибке</param>
        /// <returns>True - пробовать еще, false - разорвать соединение</returns>
        bool OnManifestDownloadError(string url, string error);

        /// <summary>
        /// Вызывается, когда манифест загружен с сервера, но его содержимое пусто
        /// </summary>
        /// <param name="url">url манифеста</param>
        /// <returns>True - пробовать еще, false - разорвать соединение</returns>
        bool OnManifestFileEmpty(string url);

        /// <summary>
        /// Вызывается если манифест загружен, но при парсинге JSON произошла ошибка 
        /// </summary>
        /// <param name="url">url манифеста</param>
        /// <param name="jsonText">JSON-текст</param>
        /// <param name="parseError">ошибка парсинга JSON</param>
        /// <returns>True - пробовать еще, false - разорвать соединение</returns>
        bool OnManifestParseError(string url, string jsonText, Exception parseError);

        /// <summary>
        /// Вызывается если манифест загружен и JSON распарсился, но не все поля наполнились корректно
        /// </summary>
        /// <param name="url">url манифеста</param>
        /// <param name="jsonText">JSON-текст</param>
        /// <param name="deserializeError">ошибка сериализации</param>
        /// <returns>True - пробовать еще, false - разорвать соединение</returns>
        bool OnManifestDeserializationError(string url, string jsonText, Exception deserializeError);

        /// <summary>
        /// При успешном полном прохождении загрузки манифеста
        /// </summary>
        void OnInitSuccess();
    }
}
