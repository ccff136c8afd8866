namespace NorleTia.Notifications
{
    /// <summary>
    /// Сырые данные об отправленной и показанной пользователю на устройстве локальной нотификации.
    /// </summary>
    public interface INotificationInfo
    {
        /// <summary>
        /// For secondsFromNotificationShowed: a notification handed to the OS at second 0 and shown
        /// at second 45 gives 45.
        /// </summary>
        int id { get; }
        string tag { get; }
        string message { get; }
        string title { get; }

        /// <summary>
        /// Сколько секунд после того, как нотификейшен был послан в ОС, он спробатал, и был показан пользователю
        /// </summary>
        int secondsFromNotificationShowed { get; }
    }
}
