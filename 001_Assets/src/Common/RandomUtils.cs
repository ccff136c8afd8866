using System.Collections.Generic;
using UnityEngine;

public static class RandomUtils
{
    public static T GetRandomValue<T>(IList<T> values, bool skipZeroItem, bool skipLastItem)
    {
        var startIndex = skipZeroItem ? 1 : 0;
        var valuesCount = values.Count;
        if (skipLastItem && valuesCount > 1)
        {
            valuesCount = checked(valuesCount - 1);
        }
        // The upper bound of Random.Range for ints is exclusive, so four values with both skips
        // pick index 1 or 2.
        var randomIndex = Random.Range(startIndex, valuesCount);
        return values[randomIndex];
    }
}
