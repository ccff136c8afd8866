namespace NorleTia.DebugMenu
{
    /// <summary>
    /// Действие в DebugMenu.
    /// </summary>
    public interface IDebugMenuItemAction : IDebugMenuItem
    {
        /// <summary>
        /// Выполнить действие.
        /// </summary>
        void Act();
    }
}
