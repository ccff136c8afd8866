/*
 * Holds the passes of one cascade in order. Each GameTurn bundles the matches cleared, the falling
 * moves (null if nothing fell) and the colors filled in. Only code in the same assembly can add
 * turns.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace M3
{
    public class GameTurns
    {
        readonly List<GameTurn> _turns = new List<GameTurn>();

        public int Count
        {
            get { return _turns.Count; }
        }

        public GameTurn GetTurn(int index)
        {
            // Index must be within 0 to Count - 1; otherwise the list throws
            // ArgumentOutOfRangeException.
            return _turns[index];
        }

        internal void AddTurn([NotNull] Matches matches, [CanBeNull] CollapseResult collapseResult, [NotNull] Fill fill)
        {
            _turns.Add(new GameTurn(matches, collapseResult, fill));
        }
    }

    public sealed class GameTurn
    {
        public GameTurn([NotNull] Matches matches, [CanBeNull] CollapseResult collapse, [NotNull] Fill fill)
        {
            if (matches == null) throw new System.ArgumentNullException("matches");
            if (fill == null) throw new System.ArgumentNullException("fill");
            this.matches = matches;
            this.collapse = collapse;
            this.fill = fill;
        }

        [NotNull]
        public Matches matches { get; private set; }

        [CanBeNull]
        public CollapseResult collapse { get; private set; }

        [NotNull]
        public Fill fill { get; private set; }
    }
}
