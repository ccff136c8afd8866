/*
 * Collects colored points grouped by color, with each point allowed once across all colors.
 * Field.Fill uses it to report newly created colors, and Game.ChangeColors writes one back to a
 * field. Enumeration yields each color's points in insertion order, but the order of colors
 * follows the dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace M3
{
    public class Fill : IEnumerable<Fill.Element>
    {
        private readonly Dictionary<Colors, List<Point>> _dictionary = new Dictionary<Colors, List<Point>>();

        public Fill()
        {
        }

        public void Add(Colors color, Point point)
        {
            // The check scans every stored point, so adding n points costs O(n²) overall.
            if (ContainsPoint(point)) throw new ArgumentException("Point already added", "point");
            List<Point> list;
            if (!_dictionary.TryGetValue(color, out list))
            {
                list = new List<Point>();
                _dictionary.Add(color, list);
            }
            list.Add(point);
        }

        public bool ContainsPoint(Point point)
        {
            return _dictionary.Values.Any(points => points.Contains(point));
        }

        public IEnumerator<Element> GetEnumerator()
        {
            foreach (var colorPoints in _dictionary)
            {
                foreach (var point in colorPoints.Value)
                    yield return new Element {color = colorPoints.Key, point = point};
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var kv in _dictionary)
            {
                sb.Append(kv.Key);
                sb.Append(": [");
                var nw = false;
                foreach (var point in kv.Value)
                {
                    if (nw) sb.Append("; ");
                    nw = true;
                    // E.g. Red at (1, 2) and (3, 4) prints as "Red: [1, 2; 3, 4] ", trailing space
                    // included.
                    sb.Append(point);
                }
                sb.Append("] ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Mutable pair handed out by the enumerator; changing it does not change the Fill.
        /// </summary>
        public struct Element
        {
            public Colors color;
            public Point point;
        }
    }
}
