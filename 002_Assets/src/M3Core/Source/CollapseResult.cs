/*
 * Records the falling moves of one collapse in the order they were added and lets callers
 * enumerate them or test for a single from/to pair.
 */
using System.Collections;
using System.Collections.Generic;

namespace M3
{
    public class CollapseResult : IEnumerable<CollapseMove>
    {
        readonly List<CollapseMove> _moves = new List<CollapseMove>();

        public IEnumerator<CollapseMove> GetEnumerator()
        {
            return _moves.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(Point from, Point to)
        {
            _moves.Add(new CollapseMove(from, to));
        }

        public int Count
        {
            get { return _moves.Count; }
        }

        public bool ContainsMove(Point from, Point to)
        {
            // Linear search, matched by the value equality of CollapseMove.
            return _moves.Contains(new CollapseMove(from, to));
        }
    }
}
