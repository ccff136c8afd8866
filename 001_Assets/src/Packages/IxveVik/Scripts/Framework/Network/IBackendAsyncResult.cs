namespace NorleTia.Network
{
    /// <summary>
    /// Ассинхронный результат выполнения команд на сервере
    /// </summary>
    public interface IBackendAsyncResult
    {
        /// <summary>
        /// Дает возможность использовать <see cref="IBackendAsyncResult"/> в корутине как YieldInstruction
        /// </summary>
        object yieldInstruction { get; }

        /// <summary>
        /// Завершилось ли выполнение команд?
        /// </summary>
        bool isCompleted { get; }
    }
}
