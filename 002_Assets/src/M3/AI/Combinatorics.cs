/*
 * Enumerates size-element combinations of a list by building strictly increasing index sets and
 * mapping each index to its element, lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M3.AI
{
    public class Combinatorics
    {
        public static IEnumerable<IEnumerable<T>> allCombinations<T>(IList<T> l, int size)
        {
            return Combinatorics.GetKCombs<int>(Enumerable.Range(0, l.Count), size)
                .map(indexes => indexes.map(index => l[index]));
        }

        private static IEnumerable<IEnumerable<T>> GetKCombs<T>(IEnumerable<T> list, int length) where T : IComparable<T>
        {
            if (length == 1) return list.Select(t => new T[] { t });
            // Extends each combination one shorter with every larger element. For indexes 0, 1 and
            // 2 with length 2, this gives {0,1}, {0,2} and {1,2}.
            return GetKCombs(list, length - 1)
                .SelectMany(t => list.Where(o => o.CompareTo(t.Last()) > 0),
                    (t1, t2) => t1.Concat(new T[] { t2 }));
        }



    }
}
