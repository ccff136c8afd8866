/*
 * Holds the runs of equal colors found in a field, each as a color and its list of cells, and
 * derives point queries and per-color totals from them. A cell can belong to a row run and a
 * column run at once, so totals and AllPoints remove duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace M3
{
    public class Matches : IEnumerable<Matches.Match>
    {
        public int Count
        {
            get { return _matches != null ? _matches.Count : 0; }
        }

        public Match GetMatch(int index)
        {
            return _matches[index];
        }

        internal void AddMatch(Colors color, Point point, int count, System.Func<Point, Point> move)
        {
            var points = new List<Point>();
            // Steps before adding, so the given point itself is never included; it must be the
            // cell just past the run.
            for (; count > 0; count--)
            {
                point = move(point);
                points.Add(point);
            }

            var match = new Match
                        {
                            color = color, 
                            points = points
                        };
            _matches.Add(match);
        }

        public bool ContainsPoint(Point point)
        {
            // Linear over every match and cell; Game passes it to Field.ClearSomePoints as the
            // predicate.
            return _matches.Any(match => match.points.Contains(point));
        }

        public IEnumerable<MatchSummary> GetMatchSummaries()
        {
            foreach (var color in _matches.Select(x => x.color).Distinct())
            {
                var matchingColor = color;
                // Counts distinct cells per color; e.g. a red row of 3 and a red column of 3
                // sharing one cell give 5.
                var count = _matches.Where(x => x.color == matchingColor).SelectMany(x => x.points).Distinct().Count();
                yield return new MatchSummary(matchingColor, count);
            }
        }

        public IEnumerable<Point> AllPoints
        {
            get { return _matches.SelectMany(x => x.points).Distinct(); }
        }

        public IEnumerator<Match> GetEnumerator()
        {
            return _matches.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        readonly List<Match> _matches = new List<Match>();

        public class MatchSummary
        {
            public readonly Colors Color;
            public readonly int Count;

            public MatchSummary(Colors color, int count)
            {
                Color = color;
                Count = count;
            }
        }

        public class Match
        {
            public Colors color { get; set; }

            public List<Point> points { get; set; }
        }
    }
}
