namespace NorleTia.Social
{
    /// <summary>
    /// Контракт данных напоминания
    /// </summary>
    public struct RemainderData
    {
        /// <summary>
        /// Адресаты
        /// </summary>
        public string[] recieverIds;

        /// <summary>
        /// Сообщение
        /// </summary>
        public string message;
    }
}
