/*
 * LINQ-based collectors that turn a sequence into grouped dictionaries or a joined string;
 * Board.getMatches uses the group counts to count matched cells per color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace M3.AI
{
    public static class CollectorExt
    {
        public static Dictionary<K, List<E>> collectGroup<K, E>(this IEnumerable<E> source, Func<E, K> classifier)
        {
			var result = new Dictionary<K, List<E>>();
			source.GroupBy(classifier)
				  .ForEach(grouped => result.Add(grouped.Key, new List<E>(grouped)));
			return result;
        }

		public static Dictionary<K, int> collectGroupCounts<K, E>(this IEnumerable<E> source, Func<E, K> classifier)
		{
            var result = new Dictionary<K, int>();
			source.GroupBy(classifier)
				  .ForEach(grouped => result.Add(grouped.Key, grouped.Count()));
			return result;
		}

		public static StringBuilder collectJoin(this IEnumerable<string> source, string separator = null)
        {
			StringBuilder sb = new StringBuilder();
			// The separator follows every element, the last one included: "a" and "b" with ","
			// give "a,b,". A null separator adds nothing.
			source.ForEach(s => sb.Append(s + separator));
			return sb;
        }
	}
}
