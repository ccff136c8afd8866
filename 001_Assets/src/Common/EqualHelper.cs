/*
 * Equality checks for objects, dictionaries, collections and lists; each treats the same reference
 * as equal and a single null as unequal before comparing contents. The dictionary overloads for
 * array and List values hand AreEqualDict a method group that resolves to the IList overloads, so
 * values are compared either in order or as multisets. Unordered comparison counts the occurrences
 * of each element on both sides.
 */
using System;
using System.Collections.Generic;

public static class EqualHelper
{
    public static bool AreEqualObj(object obj1, object obj2)
    {
        if (obj1 == obj2)
            return true;
        
        if(obj1 == null || obj2 == null)
            return false;

        return obj1.Equals(obj2);
    }

    
    public static bool AreEqualIgnoreOrder<T, U>(IDictionary<T, U[]> dic1, IDictionary<T, U[]> dic2)
    {
        return AreEqualDict(dic1, dic2, AreEqualIgnoreOrder);
    }

    public static bool AreEqual<T, U>(IDictionary<T, U[]> dic1, IDictionary<T, U[]> dic2)
    {
        return AreEqualDict(dic1, dic2, AreEqual);
    }


    public static bool AreEqualIgnoreOrder<T, U>(IDictionary<T, List<U>> dic1, IDictionary<T, List<U>> dic2)
    {
        return AreEqualDict(dic1, dic2, AreEqualIgnoreOrder);
    }

    public static bool AreEqual<T, U>(IDictionary<T, List<U>> dic1, IDictionary<T, List<U>> dic2)
    {
        return AreEqualDict(dic1, dic2, AreEqual);
    }

    /// <summary>
    /// Requires the same count and every key of dic1 present in dic2; with equal counts this also
    /// rules out keys that only dic2 has. Without comparerFunc, values are compared with their own
    /// Equals.
    /// </summary>
    public static bool AreEqualDict<T, U>(IDictionary<T, U> dic1, IDictionary<T, U> dic2, Func<U, U, bool> comparerFunc = null)
    {
        if (dic1 == dic2)
            return true;

        if (dic1 == null || dic2 == null)
            return false;

        if (dic1.Count != dic2.Count)
            return false;

        foreach (var kp in dic1)
        {
            if (!dic2.TryGetValue(kp.Key, out var otherVal))
                return false;

            bool areEqual = false;
            if (comparerFunc != null)
            {
                areEqual = comparerFunc(kp.Value, otherVal);
            }
            else
            {
                areEqual = kp.Value.Equals(otherVal);
            }
            
            if (!areEqual)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Multiset comparison: [1,1,2] against [1,2,2] fails because 1 occurs twice in c1 and once in
    /// c2. This costs quadratic time in the collection size.
    /// </summary>
    public static bool CompareCollections<T>(ICollection<T> c1, ICollection<T> c2)
    {
        if (c1 == c2)
            return true;

        if (c1 == null || c2 == null)
            return false;

        if (c1.Count != c2.Count)
            return false;

        foreach (var obj in c1)
            if (CountOf(c1, obj) != CountOf(c2, obj))
                return false;

        return true;
    }    

    public static bool AreEqual<T>(IList<T> list1, IList<T> list2)
    {
        return CompareLists(list1, list2, false);
    }

    public static bool AreEqualIgnoreOrder<T>(IList<T> list1, IList<T> list2)
    {
        return CompareLists(list1, list2, true);
    }

    private static int CountOf<T>(IEnumerable<T> list, T item)
    {
        int count = 0;
        var comparer = EqualityComparer<T>.Default;
        foreach (var x in list)
            if (comparer.Equals(x, item))
                ++count;
        return count;
    }

    private static bool CompareLists<T>(IList<T> list1, IList<T> list2, bool ignoreOrder)
    {
        if (list1 == list2)
            return true;

        if (list1 == null || list2 == null)
            return false;

        if (list1.Count != list2.Count)
            return false;

        for (int i = 0; i < list1.Count; ++i)
        {
            bool areEqual;
            if (ignoreOrder)
            {
                // Matching counts for every element of list1, together with the equal lengths
                // checked above, leave no room for extra elements in list2.
                areEqual = CountOf(list1, list1[i]) == CountOf(list2, list1[i]);
            }
            else
            {
                areEqual = list1[i].Equals(list2[i]);
            }

            if (!areEqual)
                return false;
        }

        return true;
    }
}
