/*
 * Java-style extension methods over LINQ and the collections, with Validate checks, dictionary
 * helpers and an identity function used across the AI code. Most methods forward directly to the
 * matching LINQ or List call; the exceptions are the find-first variants and limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace M3.AI 
{
    public static class JavaShugar
    {
        /// <summary>
        /// Returns a List whose elements are a subset of elements of this
        /// list between the indicated indexes including the
        /// startIndex but not the endIndex.
        /// </summary>
        public static List<T> subList<T>(this List<T> list, int fromIndex, int toIndex)
        {
            return list.GetRange(fromIndex, toIndex - fromIndex);
        }

        /// <summary>
        /// Runs eagerly, calling action on each element in enumeration order.
        /// </summary>
        public static void forEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var t in source)
            {
                action(t);
            }
        }

        public static int size<T>(this IList<T> list)
        {
            return list.Count;
        }

        public static T get<T>(this IList<T> list, int index)
        {
            return list[index];
        }

        public static IEnumerable<T> boxed<T>(this IEnumerable<T> source)
        {
            return source;
        }

        public static T[] toArray<T>(this IEnumerable<T> source)
        {
            return source.ToArray();
        }

        /// <summary>
        /// Uses set difference, so duplicates are ignored; an empty other gives true.
        /// </summary>
        public static bool containsAll<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            return !other.Except(source).Any();
        }

        public static bool noneMatch<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return !source.Any(predicate);
        }

        public static HashSet<T> toSet<T>(this IEnumerable<T> source)
        {
            return new HashSet<T>(source);
        }

        public static IEnumerable<TResult> map<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
        {
            return source.Select(selector);
        }

        public static IEnumerable<TSource> filter<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> selector)
        {
            return source.Where(selector);
        }

        public static IEnumerable<TResult> flatMap<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, IEnumerable<TResult>> selector)
        {
            return source.SelectMany(selector);
        }

        public static IEnumerable<int> mapToInt<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector)
        {
            return source.map(selector);
        }

        public static IEnumerable<T> limit<T>(this IEnumerable<T> source, int limit)
        {
			// The counter is captured once per call and decremented on every element tested, so a
			// second enumeration of the same result yields nothing. For limit 2, the counter goes
			// 2, 1, 0, and the third element stops the first pass.
			return source.TakeWhile(var => limit-- > 0);
        }

        public static TAccumulate reduce<TSource, TAccumulate>(this IEnumerable<TSource> source, TAccumulate seed, Func<TAccumulate, TSource, TAccumulate> func)
        {
            return source.Aggregate(seed, func);
        }

        public static T findFirst<T>(this IEnumerable<T> source)
        {
            return source.First();
        }

        /// <summary>
        /// The mapper runs only on the first element, and only when there is one.
        /// </summary>
        public static K findFirstAndMapWithDefault<T, K>(this IEnumerable<T> source, Func<T, K> mapper, K defaultValue)
        {
			using IEnumerator<T> it = source.GetEnumerator();
			if (it.MoveNext())
			{
				return mapper(it.Current);
			}
			return defaultValue;

        }

        public static T findFirst<T>(this IEnumerable<T> source, Func<T, bool> preicate)
        {
            return source.First(preicate);
        }

        /// <summary>
        /// The default comes before the predicate, unlike LINQ's FirstOrDefault.
        /// </summary>
        public static T findFirstOrElse<T>(this IEnumerable<T> source, T valueIfNothingFound, Func<T, bool> preicate)
        {
			foreach(var t in source)
			{
				if(preicate(t)) { return t; }
			}
			return valueIfNothingFound;
        }

        /// <summary>
        /// Any InvalidOperationException raised during enumeration, not only the one for an empty
        /// source, is turned into the default value.
        /// </summary>
        public static T findFirstOrElse<T>(this IEnumerable<T> source, T valueIfNothingFound)
        {
            try
            {
                return source.First();
            }
            catch (InvalidOperationException)
            {
                return valueIfNothingFound;
            }
        }

        public static char charAt(this string str, int index)
        {
            return str[index];
        }



    }
}

namespace M3.AI 
{
    /// <summary>
    /// Guard checks that throw at once when called; they do not depend on Board's VALIDATE flag.
    /// </summary>
    class Validate
    {
        /// <summary>
        /// Both bounds are inclusive: inclusiveBetween(1, 7, 7) passes, while 0 or 8 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static void inclusiveBetween(int a, int b, int value)
        {
            if (value < a || value > b)
            {
                throw new ArgumentOutOfRangeException("value");
            }
        }

        public static void isTrue(bool value)
        {
            if (!value)
            {
                throw new InvalidOperationException("Not true");
            }

        }

        /// <summary>
        /// Throws InvalidOperationException rather than ArgumentNullException.
        /// </summary>
        public static void notNull<T>(T value) where T : class
        {
            if (value == null)
            {
                throw new InvalidOperationException("Is null");
            }
        }

		public static void noNullElements<T>(IEnumerable<T> list) where T : class
        {
			list.ForEach(notNull);
        }
	}

	static class HashMapHelper
    {
		internal static HashSet<KeyValuePair<TKey, TValue>> SetOfKeyValuePairs<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
		{
			var set = new HashSet<KeyValuePair
				<TKey, TValue>>();
			foreach (KeyValuePair<TKey, TValue> element in dictionary)
			{
				set.Add(element);
			}
			return set;
		}

		/// <summary>
		/// TryGetValue leaves its out value at default when the key is missing, so a missing key
		/// returns null for reference types and zero for numbers.
		/// </summary>
		internal static TValue GetValueOrNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary,TKey key)
		{
			dictionary.TryGetValue(key,out var result);
			return result;
		}
    }

	static class Function
    {
		public static Func<T, T> identity<T>()
		{
			return x => x;
		}

	}

}
