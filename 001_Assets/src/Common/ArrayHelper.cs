/*
 * Tells whether an array holds an item, using Array.IndexOf equality.
 */
using System;

public static class ArrayHelper
{
    public static bool Exists<T>(T[] array, T item)
    {
        return Array.IndexOf(array, item) >= 0;
    }
}
