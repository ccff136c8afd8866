namespace NorleTia.Network
{
    /// <summary>
    /// Интерфейс обращений на бэкенд. Дает оповещение, когда отсылаются и заканчиваются запросы, а так же об ошибках
    /// </summary>
    public interface IRequestStateListener
    {
        /// <summary>
        /// Началось обращение на бэкенд
        /// </summary>
        void OnBeginRequest(string tag);

        /// <summary>
        /// Прогресс обращения
        /// </summary>
        void OnRequestProgress(string tag, float progress);

        /// <summary>
        /// Обращение закончилось
        /// </summary>
        /// <param name="errorOrNull"> не пустая строка означает, что произошла ошибка</param>
        void OnEndRequest(string tag, string errorOrNull);


        /// <summary>
        /// Шаг ожидания доступа к интернету
        /// </summary>
        void OnWaitForInternet();

        /// <summary>
        /// Доступ к интернету получен
        /// </summary>
        void OnWaitForInternetStop();

        /// <summary>
        /// Непоправимая ошибка соеденения с сервером
        /// </summary>
        void OnFatalError(string error);
    }
}
