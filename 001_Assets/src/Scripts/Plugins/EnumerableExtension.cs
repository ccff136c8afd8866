/*
 * Generic collection helpers: an eager ForEach, a lazy Convert, unordered-pair iteration, random
 * element selection via UnityEngine.Random, and null-or-size checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace System.Collections.Generic
{
    public static class Extension
    {
        public static void ForEach<T>(this IEnumerable<T> ie, Action<T> action)
        {
            foreach (var i in ie)
            {
                action(i);
            }
        }

		public static IEnumerable<TOutput> Convert<TInput, TOutput>(this IEnumerable<TInput> ie, Converter<TInput, TOutput> converter)
		{
			// Deferred: converter runs only as the result is enumerated, and again on each
			// enumeration.
			return from i in ie select converter(i);
		}
		
        /// <summary>
        /// Calls action once per unordered pair, lower index first; for three items that is (0,1),
        /// (0,2), (1,2). Lists of zero or one item call nothing.
        /// </summary>
        public static void ForEachPair<T>(this IList<T> list, Action<T, T> action)
        {
            if (list.Count <= 1) return;
            var count = list.Count;
            for (var i = 0; i != count - 1; ++i)
            {
                for (var j = i + 1; j != count; ++j)
                {
                    if (i == j) continue;
                    action(list[i], list[j]);
                }
            }
        }
        public static bool TryGetRandomElement<T>(this IList<T> collection, out T element)
        {
            if (collection == null || collection.Count == 0)
            {
                element = default(T);
                return false;
            }
            // The int overload of Random.Range excludes its maximum, so the index stays within 0
            // to Count-1.
            element = collection[UnityEngine.Random.Range(0, collection.Count)];
            return true;
        }

        public static T GetRandomElement<T>(this IList<T> list, T defValue = default(T))
        {
            T res;
            // A null or empty list returns defValue, which a caller cannot tell apart from a real
            // element equal to it.
            return list.TryGetRandomElement(out res) ? res : defValue;
        }

        [ContractAnnotation("null => true")]
        public static bool IsNullOrEmpty<T>(this ICollection<T> text)
        {
            return text == null || text.Count == 0;
        }

        [ContractAnnotation("text:null => true")]
        public static bool IsNullOrNotExactSize<T>(this IList<T> text, int sizeNeed)
        {
            return text == null || text.Count != sizeNeed;
        }
    }
}
