using System.Collections.Generic;

namespace NorleTia.DebugMenu
{
    /// <summary>
    /// Категория сообщений в DebugMenu.
    /// </summary>
    public interface IDebugMenuItemCategory : IDebugMenuItem
    {
        /// <summary>
        /// Children may themselves be categories, so the menu forms a tree.
        /// </summary>
        IList<IDebugMenuItem> GetChilds();
    }
}
