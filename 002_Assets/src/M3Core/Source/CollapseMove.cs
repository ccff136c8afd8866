/*
 * Pairs the source and target cell of one falling color, compared by both points so
 * CollapseResult.ContainsMove can find an equal pair in its list.
 */
using System;

namespace M3
{
    public struct CollapseMove : IEquatable<CollapseMove>
    {
        public readonly Point from;
        public readonly Point to;

        public CollapseMove(Point from, Point to)
        {
            this.from = from;
            this.to = to;
        }

        public bool Equals(CollapseMove other)
        {
            return from.Equals(other.from) && to.Equals(other.to);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is CollapseMove && Equals((CollapseMove) obj);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the 397 multiplier wrap instead of throwing on overflow.
            unchecked
            {
                return (from.GetHashCode() * 397) ^ to.GetHashCode();
            }
        }
    }
}
