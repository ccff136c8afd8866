/*
 * Builds a read-only chest description from a server object. The constructor reads id, arena, card
 * count, unlock time, title and type once and maps the numeric rank to a visual tier. It keeps the
 * source object so extension methods can read further fields later.
 */
using System;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using Model.Chest;
using NorleTia;

namespace Model.Impl.Chest
{
    public class ChestPrototype : IChestPrototype
    {
        public ChestPrototype(IObject obj)
        {
            id = obj.GetInt("id");
            arenaId = obj.GetInt("arenaId");

            // Kept so ChestPrototypeExtension can look up price, money and per-rarity card fields
            // that are not copied into properties.
            sourceObj = obj;

			cardsCount = obj.GetInt("cardsCount");
            unlockSeconds = obj.GetInt("unlockSeconds");

            title = obj.GetString("title");

            type = obj.GetEnum("type", ChestType.Undefined);

            // A missing rank takes the given default 0, giving Common; a rank outside 0 to 4, such
            // as 5, logs a trace and makes the constructor throw.
            chestVisual = ChestVisualTypesFromIntRank(obj.GetInt("rank", 0));
        }
        
        static ChestVisualTypes ChestVisualTypesFromIntRank(int rank)
        {
            switch (rank)
            {
                case 0:
                    return ChestVisualTypes.Common;
                case 1:
                    return ChestVisualTypes.Unusual;
                case 2:
                    return ChestVisualTypes.Rare;
                case 3:
                    return ChestVisualTypes.Epic;
                case 4:
                    return ChestVisualTypes.Legendary;
                default:
                    Log.Trace("Rank out of range: {0}", rank);
                    throw new ArgumentOutOfRangeException("rank");
            }
        }

        public int id { get; private set; }
        public int arenaId { get; private set; }
        public ChestType type { get; private set; }

        public IObject sourceObj { get; private set; }

        public string title { get; private set; }

        public ChestVisualTypes chestVisual { get; private set; }

        public int cardsCount { get; private set; }
        public int unlockSeconds { get; private set; }
    }
}
