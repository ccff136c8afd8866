/*
 * List helpers for order-preserving subtraction, in-place null removal, index-based selection,
 * bounds-checked access and bracketed printing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class ListHelper
{
    public static List<TValue> Subtract<TValue>(this List<TValue> one, List<TValue> other)
    {
        var res = new List<TValue>();

        for (int i = 0; i < one.Count; i = checked(i + 1))
        {
            // Removes every occurrence of the values found in other and keeps the order and
            // duplicates of the rest: [1,2,2,3] minus [2] is [1,3].
            if (!other.Contains(one[i]))
                res.Add(one[i]);
        }

        return res;
    }

    public static void ClearNullValues<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i >= 0; i = checked(i - 1))
        {
            T c = list[i];
            // Walking backwards keeps RemoveAt from shifting unvisited items. Equals(null) also
            // catches destroyed Unity objects, which the plain reference test against null misses
            // for an unconstrained T.
            if (c == null || c.Equals(null))
                list.RemoveAt(i);
        }
    }

    public static List<T> GetElementsByIds<T>(this List<T> list, int[] ids)
    {
        var res = from id in ids
                  select list[id];
        return res.ToList();
    }

    public static T GetValueSave<T>(this IList<T> list, int index)
        where T : class
    {
        if (list == null || list.Count <= index || index < 0)
        {
            return null;
        }

        return list[index];
    }

    public static void Print<T>(this List<T> list, StringBuilder sb)
    {
        sb.Append('[');
        var count = list.Count;
        for (int i = 0; i < count; i++)
        {
            sb.Append(list[i].ToString());
            if (i + 1 < count)
            {
                sb.Append(", ");
            }
        }

        sb.Append(']');
    }
}
