/*
 * Java-style integer sequence helpers built on LINQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M3.AI
{
    public static class IntStream
    {
        /// <summary>
        /// Half-open: range(2, 5) yields 2, 3 and 4. A toIndex below fromIndex gives a negative
        /// count, which Enumerable.Range rejects with ArgumentOutOfRangeException.
        /// </summary>
        public static IEnumerable<int> range(int fromIndex, int toIndex)
        {
            return Enumerable.Range(fromIndex, toIndex - fromIndex);
        }

        public static IEnumerable<int> of(params int[] args)
        {
            return args;
        }

        public static IEnumerable<T> mapToObj<T>(this IEnumerable<int> source, Func<int, T> mapper)
        {
            return source.Select(mapper);
        }
    }
}
