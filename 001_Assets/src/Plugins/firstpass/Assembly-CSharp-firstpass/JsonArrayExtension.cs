/*
 * Extension methods that read elements of the JSON array types IArray and JsonArray as typed
 * arrays, lists, lazy sequences and single scalar values. Element conversion is delegated to
 * IntegerUnboxing or to converters supplied by the caller. The ParseAs methods build on AsObjects,
 * so objects are fetched one by one while the result is materialized.
 */
using System.Collections;
using System.Collections.Generic;

using NorleTia;
using NorleTia.JSON;
using System;
using System.Linq;

/// <summary>
/// Дополнительные методы для получения списков значений и объектов из JsonObject.
/// </summary>
public static class JsonArrayExtension
{
  public static T[] GetArray<T>(this IArray arr, int index, Converter<object, T> converter)
  {
    // The element at index must itself be a list; a direct cast is used, so any other element type
    // throws InvalidCastException. Each item is converted in order, so a list [1, 2] with
    // IntegerUnboxing.ToInt32 gives int[] {1, 2}.
    var lst = (IList)arr.GetAt(index);
    var result = new T[lst.Count];
    for (int i = 0; i != result.Length; ++i)
      result[i] = converter(lst[i]);
    return result;
  }

  public static int[] GetIntArray(this IArray array, int index)
  {
    return GetArray<int>(array, index, IntegerUnboxing.ToInt32);
  }

  public static long[] GetInt64Array(this IArray array, int index)
  {
    return GetArray<long>(array, index, IntegerUnboxing.ToInt64);
  }

  public static IEnumerable<IObject> AsObjects(this IArray array)
  {
    // Count is read once before iterating, so the sequence covers the elements present when
    // enumeration starts.
    var count = array.Count;
    for (var i = 0; i != count; ++i)
      yield return array.GetObject(i);
  }

  public static IEnumerable<JsonObject> AsObjects(this JsonArray array)
  {
    var count = array.Count;
    for (var i = 0; i != count; ++i)
      yield return array.GetObject(i);
  }

  public static TResult[] ParseAsArray<TResult>(this IArray array, Converter<IObject, TResult> converter)
  {
    // The objects are converted one by one and collected by ToArray, so the converter runs once
    // per element, in index order.
    return array.AsObjects().Convert(converter).ToArray();
  }

  public static TResult[] ParseAsArray<TResult>(this JsonArray array, Converter<JsonObject, TResult> converter)
  {
    return array.AsObjects().Convert(converter).ToArray();
  }

  public static List<TResult> ParseAsList<TResult>(this IArray array, Converter<IObject, TResult> converter)
  {
    return array.AsObjects().Convert(converter).ToList();
  }

  public static List<TResult> ParseAsList<TResult>(this JsonArray array, Converter<JsonObject, TResult> converter)
  {
    return array.AsObjects().Convert(converter).ToList();
  }

  public static IEnumerable<T> Cast<T>(this IArray array)
  {
    // A plain cast per element; a mismatched element throws only when the sequence is enumerated.
    return array.Select(x => (T)x);
  }

  public static IEnumerable<T> Select<T>(this IArray array, Func<object, T> selector)
  {
    // This is an iterator method, so the null check runs on the first MoveNext, not when Select is
    // called.
    if (selector == null)
      throw new ArgumentNullException("selector");

    foreach (var o in array)
      yield return selector(o);
  }

  public static string GetString(this IArray array, int index)
  {
    return array.GetAt(index).ToString();
  }

  public static long GetInt64(this IArray array, int index)
  {
    return IntegerUnboxing.ToInt64(array.GetAt(index));
  }

  public static bool GetBoolean(this IArray array, int index)
  {
    return IntegerUnboxing.ToBoolean(array.GetAt(index));
  }
}
