/*
 * Models the four single-cell cursor steps on a row-major grid, where a cell index is row * width
 * + col. Each of the four shared instances pairs a Direction with a step function that returns the
 * neighbouring index, or -1 when the step would leave the grid. The private constructor keeps
 * these four the only instances, so comparing references is enough to tell moves apart.
 */
using System;
using System.Collections.Generic;

namespace M3.AI
{
    public class Move
    {
        public Direction direction { get; private set; }

        private Move(Direction direction, Func<int, int, int, int> apply, String toString){
            this.direction = direction;
            this._apply = apply;
            this._toString = toString;
        }
        
        /// <summary>
        /// Same value the step functions return when a step would cross the grid edge.
        /// </summary>
        public const int MOVE_ERROR = -1;
        

        public static readonly Move L = new Move(Direction.Left, apply_l, "L");
        public static readonly Move R = new Move(Direction.Rigth, apply_r, "R");
        public static readonly Move U = new Move(Direction.Up, apply_u, "U");
        public static readonly Move D = new Move(Direction.Down, apply_d, "D");

        private readonly System.Func<int, int, int, int> _apply;
        private  readonly string _toString;

        public override string ToString()
        {
            return _toString;
        }

        /// <summary>
        /// Reference comparison works because only the four static instances exist; a null argument
        /// matches none of them and yields null.
        /// </summary>
        public static Move oppositeOf(Move move) {
            if (move == D)
                return U;
            if (move == U)
                return D;
            if (move == L)
                return R;
            if (move == R)
                return L;
            return null;
        }

        public static Move fromDirection(Direction direction) {
            switch (direction) {
                case Direction.Up:    return U;
                case Direction.Down:  return D;
                case Direction.Left:  return L;
                case Direction.Rigth: return R;
                default:
                    throw new ArgumentOutOfRangeException("direction", direction, null);
            }
        }
        
        public static IEnumerable<Move> values()
        {
            yield return L;
            yield return R;
            yield return U;
            yield return D;
        } 
        
        /// <summary>
        /// The column is cursor % width, and column 0 has no left neighbour: with width 4, cursor 4
        /// gives -1 and cursor 6 gives 5.
        /// </summary>
        private static int apply_l(int width, int height, int cursor) {
            // left side?
            return (cursor % width) == 0 ? -1 : cursor - 1;
        }

        /// <summary>
        /// With width 4, cursor 7 is in column 3 = width - 1, so the result is -1.
        /// </summary>
        private static int apply_r(int width, int height, int cursor) {
            // right side?
            return (cursor % width) == (width - 1) ? -1 : cursor + 1;
        }

        private static int apply_u(int width, int height, int cursor) {
            // top side?
            return (cursor / width) == 0 ? -1 : cursor - width;
        }

        /// <summary>
        /// The row is cursor / width: with width 4 and height 2, cursor 7 is in row 1, the last
        /// row, so the result is -1, while cursor 2 gives 6.
        /// </summary>
        private static int apply_d(int width, int height, int cursor) {
            // bottom side?
            return (cursor / width) >= (height - 1) ? -1 : cursor + width;
        }

        public int apply(int width, int height, int cursor) {
            return _apply(width, height, cursor);
        }
    }
}
