using System;

namespace NorleTia.Network
{
    /// <summary>
    /// Интерфейс взаимодействия с сервером
    /// </summary>
    public interface IBackend
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        string SessionIdentifier { get; set; }

        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        string UserIdentifier { get; set; }

        /// <summary>
        /// Отсылает на сервер пакет команд
        /// </summary>
        /// <param name="commands">пакет команд</param>
        /// <param name="onResult">обработчик завершения выполнения команд</param>
        /// <param name="commandTypeAsync">Если true - не отменяет предыдущие запросы, иначе отменяет предыдущие запросы</param>
        IBackendAsyncResult InvokeAsync(CommandsPack commands, Action<BackEndResult> onResult, bool commandTypeAsync);
    }
}
