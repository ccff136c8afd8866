/*
 * Models a match-three grid as a flat row-major int array, with one cursor index. Each cell holds
 * a single color bit in its low six bits and may also carry the PROTECTED flag. The public move
 * methods swap the gem at the cursor with a neighbour and move the cursor onto it, returning new
 * boards. move(IEnumerable), applyPattern and protectAllMatches first copy the board and then
 * change the copy in place. getMatchIndexes finds horizontal and vertical runs of three and feeds
 * Matches, random board generation and protection marking. BuildNavMap and BuildPathTo search
 * cursor routes that avoid protected cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static M3.AI.CollectorExt;

namespace M3.AI {

    public sealed class Board : IDisposable
    {
        /// <summary>
        /// One bit for each of the six GemColor values; the static constructor checks that this
        /// literal equals the mask GemColor derives.
        /// </summary>
        public const int MASK_ALL_COLORS = 63;

        /// <summary>
        /// Bit 8 lies outside the color mask, so colorAt and the match scan see the color of a
        /// protected gem as if it were unprotected.
        /// </summary>
        public const int PROTECTED = 256;

        /// <summary>
        /// Row-major: the cell at row r, column c is gems[r * width + c]. The array may be shared
        /// with other boards, because the constructor and setCursor do not copy it.
        /// </summary>
        public readonly int[] gems;

        public readonly int height;

        public readonly int width;

        /// <summary>
        /// A readonly instance field set to false, so every check guarded by it is skipped;
        /// randomBoard calls Validate directly and is not affected.
        /// </summary>
        private readonly bool VALIDATE = false;

        /// <summary>
        /// Fails type initialization if GemColor's mask ever differs, which keeps the bitwise tests
        /// against this constant in step with GemColor.
        /// </summary>
        static Board()
        {
            if(GemColor.MASK_ALL_COLORS != MASK_ALL_COLORS)
            {
                throw new InvalidOperationException(
                    "Set const MASK_ALL_COLORS = " + GemColor.MASK_ALL_COLORS);
            }
        }

        /// <summary>
        /// Index into gems of the gem being moved; only moveInPlace changes it on an existing
        /// instance.
        /// </summary>
        public int Cursor { get; private set; }

        /// <summary>
        /// Stores the caller's array as is; callers that need an independent board pass a copy.
        /// </summary>
        public Board(int width, int height, int[] gems, int cursor)
        {
            if(VALIDATE)
            {
                Validate.inclusiveBetween(1, 7, width);

                Validate.inclusiveBetween(1, 7, height);

                Validate.isTrue(width * height >= 4);

                Validate.notNull(gems);

                Validate.isTrue(gems.Length == width * height);

                Validate.inclusiveBetween(0, gems.Length - 1, cursor);

                Validate.isTrue(gems.All(GemColor.HAS_EXACTLY_ONE_COLOR));
            }

            this.width = width;
            this.height = height;
            this.gems = gems;
            Cursor = cursor;
        }

        /// <summary>
        /// Collects the distinct matched cells, drops the protected flag, groups them by color bit
        /// and yields one Match per color with the cell count. Because the cells come from a set, a
        /// red row of three and a red column of three sharing a corner give one Match of RED with
        /// size 5. Two separate red runs merge into a single red Match of 6.
        /// </summary>
        public IEnumerable<Match> getMatches(Predicate<int> colorFilter)
        {
            HashSet<int> set = getMatchIndexes(colorFilter);

            var colors = 
                set
                    .map(i => GemColor.maskAllColors(gems[i]));

            var classified =
                colors
                    .collectGroupCounts(color => color);

            return classified
                    .Select(entry => new Match(GemColor.colorOf(entry.Key), entry.Value));
        }

        public IEnumerable<Match> Matches => getMatches(color => true);

        /// <summary>
        /// Draws each cell as 1 &lt;&lt; random.Next(colors), so only the first colors GemColor
        /// values in ordinal order appear, for example BLUE, GREEN and WHITE when colors is 3. It
        /// redraws the whole grid, with a random cursor, until no run of three exists.
        /// </summary>
        public static Board randomBoard(int width, int height, int colors)
        {
            Validate.inclusiveBetween(4, 7, width);
            Validate.inclusiveBetween(4, 7, height);
            Validate.inclusiveBetween(3, 6, colors);
            Random random = new Random();
            while(true)
            {
                int[] array = 
                    IntStream.range(0, width * height)
                        .map(i => 1 << random.Next(colors))
                        .toArray()
                    ;

                Board board = new Board(width, height, array, random.Next(width * height));

                if(!board.Matches.Any()) { return board; }
            }

        }

        /// <summary>
        /// Height is the number of pieces after splitting on line breaks, and width is the
        /// whitespace-separated token count divided by height. Each token's first character,
        /// lowercased, is matched against GemColor.Character; an unknown character makes First
        /// throw. The first token that starts with an uppercase letter marks the cursor, otherwise
        /// the cursor is 0. Protection is not read back.
        /// </summary>
        public static Board fromString(string s)
        {
            int height = StringHelper.Split(s, "\r\n", true).Length;
            string[] list = StringHelper.Split(s, @"\s+", true);
            int width = list.Length / height;
            int[] array = list
                    .Select(ch => char.ToLower(ch.charAt(0)))
                    .Select(ch => GemColor.values().First(color => color.Character == ch).Gem)
                    .ToArray();
            int cursor = 
                IntStream.range(0, array.Length).filter(i => char.IsUpper(list[i][0]))
                    .findFirstOrElse(0);
            return new Board(width, height, array, cursor);
        }

        /// <summary>
        /// A fresh array keeps in-place moves on the copy from reaching this board.
        /// </summary>
        public Board copy()
        {
            int[] array = new int[gems.Length];
            Array.Copy(gems, 0, array, 0, gems.Length);
            return new Board(width, height, array, Cursor);
        }

        /// <summary>
        /// The new board shares this board's gems array; only the cursor differs.
        /// </summary>
        public Board setCursor(int cursor)
        {
            return new Board(width, height, gems, cursor);
        }

        public int colorAt(int row, int col)
        {
            return colorAt(indexOf(row, col));
        }

        public int colorAt(int index)
        {
            return gems[index] & MASK_ALL_COLORS;
        }

        /// <summary>
        /// gemColor is compared against the color bits alone, so a protected gem of that color
        /// still counts as matching.
        /// </summary>
        public bool colorAtIndexNotMatches(int index, int gemColor)
        {
            return (gems[index] & MASK_ALL_COLORS) != gemColor;
        }

        public bool protectedAt(int index)
        {
            return (gems[index] & PROTECTED) > 0;
        }

        /// <summary>
        /// Manhattan distance in cells. With width 5, index 7 is (1,2) and index 13 is (2,3), which
        /// gives 1 + 1 = 2.
        /// </summary>
        public int distanceBetween(int cursor1, int cursor2)
        {
            int n = cursor1 / width;
            int n2 = cursor1 % width;
            int n3 = cursor2 / width;
            int n4 = cursor2 % width;
            return Math.Abs(n - n3) + Math.Abs(n2 - n4);
        }

        /// <summary>
        /// Marks every cell of every current run of three, in any color, on a copy; the original
        /// board keeps its flags.
        /// </summary>
        public Board protectAllMatches()
        {
            Board copy = this.copy();
            copy.getMatchIndexes(color => true).ForEach(index 
                    => copy.gems[index] |= PROTECTED)
                ;
            return copy;
        }

        public bool canMakeMove(Move move)
        {
            if(VALIDATE)
            {
                Validate.notNull(move);
            }
            // A result of -1 from Move.apply marks the move as not possible from the cursor.
            return move.apply(width, height, Cursor) != -1;
        }

        /// <summary>
        /// Returns this same instance when the move is not possible. Otherwise it swaps the two
        /// cells in a new array, so protection flags travel with the gems, and the cursor follows
        /// to the target cell.
        /// </summary>
        public Board move(Move move)
        {
            if(VALIDATE)
            {
                Validate.notNull(move);
            }
            int num = move.apply(width, height, Cursor);
            if(num == -1)
            {
                return this;
            }
            int[] array = new int[gems.Length];
            Array.Copy(gems, 0, array, 0, gems.Length);
            array[Cursor] = gems[num];
            array[num] = gems[Cursor];
            return new Board(width, height, array, num);
        }

        /// <summary>
        /// Moves run in order on one copy. A move that is not possible is skipped without error,
        /// and the later moves continue from the unchanged cursor.
        /// </summary>
        public Board move(IEnumerable<Move> moves)
        {
            if(VALIDATE)
            {
                Validate.notNull(moves);
                Validate.noNullElements(moves);
            }

            Board result = this.copy();
            moves.ForEach(move => result.moveInPlace(move));
            return result;
        }

        /// <summary>
        /// Lines the pattern's EntryPoint up with the cursor. For example, with a pattern width of
        /// 3, EntryPoint 4 is pattern cell (1,1); a cursor of 12 on a width-5 board is (2,2), so
        /// the offset is (1,1). The board color under the pattern's first target (shifted by that
        /// offset) is read before anything moves. The pattern path is then replayed on a copy, and
        /// only the runs of that color are protected.
        /// </summary>
        public Board applyPattern(Pattern p)
        {
            int targetRow = p.EntryPoint / p.Width;
            int targetCol = p.EntryPoint % p.Width;

            int cursorRow = Cursor / width;
            int cursorCol = Cursor % width;

            int offsetRow = cursorRow - targetRow;
            int offsetCol = cursorCol - targetCol;

            int firstTarget = p.targets().findFirst();
            int targetOfTargetRow = firstTarget / p.Width;
            int targetOfTargetCol = firstTarget % p.Width;

            int targetColor = colorAt(
                offsetRow + targetOfTargetRow,
                offsetCol + targetOfTargetCol);

            Board result = copy();
            p.path.ForEach(move => result.moveInPlace(move));

            HashSet<int> indexes = result.getMatchIndexes(color => color == targetColor);
            indexes.forEach(index => result.gems[index] |= PROTECTED);

            return result;
        }

        /// <summary>
        /// Maps every cell the cursor can reach without entering a protected cell to a move chain;
        /// the cursor's own cell maps to an empty chain. Each round expands a snapshot of the keys,
        /// because the dictionary cannot be changed while it is being enumerated. Older keys yield
        /// nothing new, so round k adds only k-move chains and shorter chains are recorded first.
        /// </summary>
        public IDictionary<int, IList<Move>> BuildNavMap()
        {

            IDictionary<int, IList<Move>> navMap = 
                new Dictionary<int, IList<Move>>();

            navMap[Cursor] = new List<Move>();

            bool newMovementAdded;
            do
            {
                newMovementAdded = false;
                HashSet<int> keysClone = new HashSet<int>(navMap.Keys);
                foreach (int index in keysClone)
                {
                    IList<Move> movements = navMap[index];

                    Move lastMove =
                        movements.Count == 0 ? null : movements[movements.Count - 1];

                    foreach (Move move in Move.values())
                    {
                        // Skips the move that would undo the last one, since it leads back to a
                        // cell already in the map.
                        if (lastMove != null && move == Move.oppositeOf(lastMove))
                        {
                            continue;
                        }

                        int newIndex = move.apply(width, height, index);

                        if (newIndex == -1 || protectedAt(newIndex) ||
						    navMap.ContainsKey(newIndex))
                        {
                            continue;
                        }

                        IList<Move> newMovementChain =
                            new List<Move>(movements);

                        newMovementChain.Add(move);

						navMap[newIndex] = newMovementChain;

						newMovementAdded = true;
                    }
                }
            } while (newMovementAdded);

            return navMap;
        }

        /// <summary>
        /// Runs the same round-by-round search as BuildNavMap, also treating the cells in
        /// extraProtection as blocked. It returns the first chain that reaches target, or null when
        /// the target cannot be reached. An empty list is returned when the cursor is already on
        /// target, a check made before the extraProtection test on the cursor. A protected target
        /// is never entered, so it yields null.
        /// </summary>
        public IList<Move> BuildPathTo(int target, ICollection<int> extraProtection)
        {
            if(Cursor == target)
            {
                return new List<Move>();
            }

            if (extraProtection.Contains(Cursor))
            {
                return null;
            }

            IDictionary<int, IList<Move>> navMap =
                new Dictionary<int, IList<Move>>();

            navMap[Cursor] = new List<Move>();

            bool newMovementAdded;
            do
            {
                newMovementAdded = false;
                HashSet<int> keysClone = new HashSet<int>(navMap.Keys);
                foreach (int index in keysClone)
                {
                    IList<Move> movements = navMap[index];

                    Move lastMove =
                        movements.Count == 0 ? null : movements[movements.Count-1];

                    foreach (Move move in Move.values())
                    {
                        if(lastMove != null && move == Move.oppositeOf(lastMove)) 
                        {
                            continue;
                        }

                        int newIndex = move.apply(width, height, index);

                        if (newIndex == -1 || protectedAt(newIndex) ||
						    extraProtection.Contains(newIndex) ||
						    navMap.ContainsKey(newIndex))
                        {
                            continue;
                        }

                        IList<Move> newMovementChain =
                            new List<Move>(movements);

                        newMovementChain.Add(move);

						if (newIndex == target)
						{
							return newMovementChain;
						}

						navMap[newIndex] = newMovementChain;
						newMovementAdded = true;
                    }
                }
            } while (newMovementAdded);

            return null;
        }

        /// <summary>
        /// Counts the cells whose color bits equal this color's single bit, whether or not they are
        /// protected.
        /// </summary>
        public int gemsOfColor(GemColor gemColor)
        {
            int gem = gemColor.Gem;

            bool predicate(int color)
            {
                return GemColor.maskAllColors(color) == gem;
            }

            return gems.Count(predicate);
        }

        /// <summary>
        /// Lazy: the gems are read each time the result is enumerated, so later in-place changes
        /// show up.
        /// </summary>
        public IEnumerable<int> indexesOfColor(GemColor color)
        {
            int gem = color.Gem;
            return 
                IntStream.range(0, gems.Length)
                .filter(index => GemColor.maskAllColors(gems[index]) == gem);
        } 

        /// <summary>
        /// No range check while VALIDATE is false: with width 5, (0,5) gives index 5, the same as
        /// (1,0).
        /// </summary>
        private int indexOf(int row, int col)
        {
            if(VALIDATE)
            {
                Validate.inclusiveBetween(0, height-1, row);
                Validate.inclusiveBetween(0, width-1, col);
            }
            return row * width + col;
        }

        /// <summary>
        /// For each cell whose color passes the filter, tests a run of three starting there to the
        /// right and downward. Longer runs are covered by overlapping starts: a row run over
        /// columns 0 to 3 is found from column 0 and column 1, and the set keeps four indexes. The
        /// filter is applied to the starting cell only; the other two must simply share its color.
        /// </summary>
        private HashSet<int> getMatchIndexes(Predicate<int> colorFilter)
        {
            HashSet<int> matchIndexes = new HashSet<int>();
            for(int row = 0; row != height; row++)
            {
                for(int col = 0; col != width; col++)
                {
                    int index = indexOf(row, col);
                    int color = colorAt(index);
                    if(!colorFilter(color)) { continue; }

                    // col < width - 2 keeps index + 1 and index + 2 in the same row.
                    if(col < width - 2 
                        && colorAt(index + 1) == color 
                        && colorAt(index + 2) == color)
                    {
                        int rowCopy = row;
                        IntStream.of(col, col + 1, col + 2)
                            .forEach(colCopy => matchIndexes.Add(indexOf(rowCopy, colCopy)))
                            ;
                    }

                    // width << 1 is two rows down; row < height - 2 keeps that row on the board.
                    if(row < height - 2
                        && colorAt(index + width) == color
                        && colorAt(index + (width << 1)) == color)
                    {
                        int colCopy = col;
                        IntStream.of(row, row + 1, row + 2)
                            .forEach(rowCopy => matchIndexes.Add(indexOf(rowCopy, colCopy)))
                            ;
                    }
                }
            }

            return matchIndexes;
        }

        /// <summary>
        /// Mutates this board's array, which may be shared with other boards, so public methods
        /// call it only on copies. Returns false, and changes nothing, when the move is not
        /// possible.
        /// </summary>
        private bool moveInPlace(Move move)
        {
            if(VALIDATE) {
                Validate.notNull(move);
            }
            int num = move.apply(width, height, Cursor);
            if(num == -1) { return false; }
            int num2 = gems[Cursor];
            gems[Cursor] = gems[num];
            gems[num] = num2;
            Cursor = num;
            return true;
        }

        /// <summary>
        /// Brackets mark a protected gem and spaces an unprotected one; the cursor cell is
        /// uppercased, so a protected red gem under the cursor prints as "[R]".
        /// </summary>
        private string gemToString(int row, int col)
        {
            int num = row * width + col;
            int num2 = gems[num];
            bool flag = (num2 & PROTECTED) > 0;
            char character = GemColor.colorOf(num2).Character;
            string text = flag ? ("[" + character + "]") : (" " + character + " ");
            if(Cursor == num) { text = text.ToUpper(); }
            return text;
        }

        /// <summary>
        /// The board holds only managed arrays, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
