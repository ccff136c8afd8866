/*
 * Stores a width-by-height grid of colors indexed as [x, y] and offers what the game uses on it.
 * It gives bounds checks that end line scans, in-place swaps and clearing by predicate. Fill gives
 * every Undefined cell a generated color and reports what it placed. RandomField builds boards by
 * generating whole fields until one has no run of three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace M3
{
    public class Field
    {
        public Field(int width, int height)
        {
            // Sizes from 3 to 99 per side are accepted; anything else throws.
            if (width <= 2) throw new ArgumentOutOfRangeException("width");
            if (height <= 2) throw new ArgumentOutOfRangeException("height");
            if (width > 99) throw new ArgumentOutOfRangeException("width");
            if (height > 99) throw new ArgumentOutOfRangeException("height");

            this.width = width;
            this.height = height;
            _colors = new Colors[width, height];

            // Every cell is set to Undefined explicitly, since a new array starts each element at
            // the enum's default value.
            validPoints.ForEach(p => this[p] = Colors.Undefined);
        }

        public Field([NotNull] Field proto)
        {
            if (proto == null) throw new ArgumentNullException("proto");
            width = proto.width;
            height = proto.height;
            _colors = new Colors[width, height];
            // A deep copy: the new field owns its own array, so later changes to either field do
            // not affect the other.
            foreach (var p in validPoints) this[p] = proto[p];
        }

        public Field(Colors[,] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");

            width = colors.GetLength(0);
            height = colors.GetLength(1);
            // Keeps the caller's array without copying or size checks, so caller and field see
            // each other's changes.
            _colors = colors;
        }

        /// <summary>
        /// Chains to the size-checked constructor, so int arrays must also be 3 to 99 per side;
        /// each int is cast to Colors unchanged.
        /// </summary>
        private Field(int[,] colors)
            : this(colors.GetLength(0), colors.GetLength(1))
        {
            for (var x = 0; x != width; x++)
            for (var y = 0; y != height; y++)
            {
                var colorValue = colors[x, y];
                var color = (Colors)colorValue;
                _colors[x, y] = color;
            }
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public Colors this[int x, int y]
        {
            get
            {
                assertPointIsValid(x, y);
                return _colors[x, y];
            }
            set
            {
                assertPointIsValid(x, y);
                _colors[x, y] = value;
            }
        }

        public Colors this[Point point]
        {
            get { return this[point.x, point.y]; }
            set { this[point.x, point.y] = value; }
        }

        public IEnumerable<Point> validPoints
        {
            get
            {
                // x is the outer loop and y the inner, e.g. (0, 0), (0, 1), ... before (1, 0);
                // Fill and ClearSomePoints visit cells in this order.
                for (var x = 0; x < width; x++)
                for (var y = 0; y < height; y++)
                    yield return new Point(x, y);
            }
        }

        public static Field FromIntArray(int[,] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            return new Field(colors);
        }

        public static Field RandomField(int width, int height, Colors[] colors)
        {
            // One generator serves every attempt, so each retry continues its sequence instead of
            // restarting from seed 0.
            var colorGen = new ColorGenerator(0, colors);
            while (true)
            {
                var field = new Field(width, height);
                field.Fill(colorGen);
                if (MatchFinder.FindMatches(field, 3) == null) return field;
            }
        }

        public bool isPointValid(Point point)
        {
            return isPointValid(point.x, point.y);
        }

        public bool isPointValid(int x, int y)
        {
            return x >= 0 && x < width && y >= 0 && y < height;
        }

        [NotNull]
        public Fill Fill(INewColorGenerator colors)
        {
            var createdColors = new Fill();
            foreach (var p in validPoints)
            {
                var color = this[p];
                // Only Undefined cells are filled, so cells holding None or any color are kept.
                if (color != Colors.Undefined) continue;
                color = colors.GetNextColor();
                this[p] = color;
                createdColors.Add(color, p);
            }
            return createdColors;
        }

        public void ClearSomePoints(Predicate<Point> needClear, Colors clearColor)
        {
            foreach (var point in validPoints)
            {
                var clear = needClear(point);
                if (clear) this[point] = clearColor;
            }
        }

        public override string ToString()
        {
            var re = new StringBuilder();
            for (var line = 0; line != height; line++)
            {
                if (line != 0) re.AppendLine();
                for (var col = 0; col != width; col++)
                {
                    if (col != 0) re.Append(", ");
                    // Each y becomes a line and each cell is written as its integer enum value;
                    // e.g. a 3-wide field prints lines like "a, b, c".
                    re.Append((int) this[col, line]);
                }
            }
            return re.ToString();
        }

        public void Swap(Point a, Point b)
        {
            var cA = this[a];
            var cB = this[b];
            this[a] = cB;
            this[b] = cA;
        }

        public List<Colors> GetFieldColors()
        {
            // Undefined is left out but None is kept.
            return validPoints.Select(x => this[x]).Where(c => c != Colors.Undefined).Distinct().ToList();
        }

        public int GetColorsCount(Colors color)
        {
            return validPoints.Select(x => this[x]).Count(x => x == color);
        }

        public IEnumerable<Point> GetColorPoints(Colors colors)
        {
            return validPoints.Where(point => this[point] == colors);
        }

        private void assertPointIsValid(int x, int y)
        {
            // Out-of-range coordinates throw ArgumentOutOfRangeException from both indexers.
            if (!isPointValid(x, y)) throw new ArgumentOutOfRangeException();
        }

        private readonly Colors[,] _colors;
    }
}
