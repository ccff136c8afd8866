namespace NorleTia.Interface
{
    /// <summary>
    /// Интерфейс для прогресса выполнения со способностью прервать операцию
    /// </summary>
    public interface IProgressBar
    {
        /// <summary>
        /// Callers must poll this, because nothing notifies them of cancellation.
        /// </summary>
        bool isOperationCancelled { get; }
        void SetProgress(float progress, long count, long amount, string operationName = null);
    }
}
