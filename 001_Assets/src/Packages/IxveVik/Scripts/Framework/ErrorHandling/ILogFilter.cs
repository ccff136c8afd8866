namespace NorleTia.ErrorHandling
{
    /// <summary>
    /// Фильтр логов
    /// </summary>
    public interface ILogFilter
    {
        /// <summary>
        /// Является ли предупреждение важным
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="stackTrace"></param>
        /// <returns>true - предупреждение можно сохранить, иначе false</returns>
        bool IsImportantWarning(string condition, string stackTrace);
    }
}
