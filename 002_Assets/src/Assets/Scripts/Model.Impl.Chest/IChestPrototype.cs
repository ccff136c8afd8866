/*
 * A chest's template: id, arena id, type, title, visual type, card count, unlock time in seconds
 * and a source object.
 */
using NorleTia;
using UI.Windows.Match3.Wnd.WinLooseBattle;

namespace Model.Chest
{
    public interface IChestPrototype
    {
        int id { get; }
        int arenaId { get; }
        ChestType type { get; }

        IObject sourceObj { get; }

        string title { get; }

        ChestVisualTypes chestVisual { get; }

        int cardsCount { get; }
        int unlockSeconds { get; }
    }
}
