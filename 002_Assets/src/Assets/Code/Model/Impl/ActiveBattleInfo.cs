/*
 * Holds the arena and game id of a battle in progress. Both are either given directly, or read
 * from a JSON object, in which case the arena is resolved from the catalog on first access.
 */
using System;
using System.Linq;
using NorleTia;
using JetBrains.Annotations;

namespace Model.Impl
{
    public class ActiveBattleInfo : IActiveBattleInfo
    {
        IArena _arena;
        readonly long _arenaId;
        readonly ICatalog _catalog;

        /// <summary>
        /// Значение <see cref="IArena.id"/> должно быть действительным
        /// </summary>
        public ActiveBattleInfo([NotNull] IArena arena, [NotNull] string idBattle)
        {
            if (arena == null)
                throw new ArgumentNullException("arena");
            if (string.IsNullOrEmpty(idBattle))
                throw new ArgumentException("Value cannot be null or empty.", "idBattle");

            _arena = arena;
            gameId = idBattle;
        }

        public ActiveBattleInfo([NotNull] IObject obj, [NotNull] ICatalog catalog)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (catalog == null)
                throw new ArgumentNullException("catalog");
            _catalog = catalog;

            // A missing idArena reads as 0 and a missing idGame as null; neither is checked here.
            _arenaId = obj.GetInt64("idArena", 0);
            gameId = obj.GetString("idGame", null);
        }

        public IArena arena
        {
            get
            {
                if (_arena != null)
                    return _arena;
                // Searches the catalog once and caches the match; First throws
                // InvalidOperationException when no arena has this id.
                return _arena = _catalog.arenas.First(x => x.id == _arenaId);
            }
        }

        public string gameId { get; private set; }
    }
}
