/*
 * Immutable value holders: Pair keeps two values, and Match keeps a gem color with the number of
 * cells matched in it.
 */
using System;

namespace M3.AI
{
    public class Pair<A, B>
    {
        public readonly A Left;

        public readonly B Right;

        public Pair(A a, B b)
        {
            Left = a;
            Right = b;
        }
    }

    public sealed class Match
    {
        public readonly GemColor Color;

        public readonly int Size;

        public Match(GemColor color, int size)
        {
            Color = color;
            Size = size;
        }

        public override string ToString()
        {
            // Prints the uppercase color character followed by the size, so RED with size 5 prints
            // as "R5".
            return Char.ToUpper(Color.Character) + string.Empty + Size;
        }
    }

}
