/*
 * Static helpers that build new dictionaries from existing ones by inverting, intersecting,
 * merging, subtracting and chaining them by key, plus logging and list conversion. None of them
 * modify their inputs, and each new dictionary uses the default key comparer rather than the
 * input's.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DictionaryHelper
{
    /// <summary>
    /// Swaps keys and values. When several keys share a value, the indexer lets the pair enumerated
    /// last win instead of throwing, so {a:1, b:1} yields a single entry for 1.
    /// </summary>
    public static Dictionary<TValue, TKey> Reflect<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
        var res = new Dictionary<TValue, TKey>();
        foreach( KeyValuePair<TKey, TValue> pair in dict)
            res[pair.Value] = pair.Key;

        return res;
    }

    public static Dictionary<TKey, TValue> Intersection<TKey, TValue>(Dictionary<TKey, TValue> one, Dictionary<TKey, TValue> other, bool resolveWithFirst)
    {
        var res = new Dictionary<TKey, TValue>();
        foreach(KeyValuePair<TKey, TValue> kp in one)
        {
            if (other.TryGetValue(kp.Key, out var otherVal))
                res.Add(kp.Key, resolveWithFirst? kp.Value : otherVal);
        }
        return res;
    }

    public static Dictionary<TKey, TValue> Union<TKey, TValue>(Dictionary<TKey, TValue> one, Dictionary<TKey, TValue> other, bool resolveWithFirst)
    {
        // Whichever dictionary is copied second overwrites shared keys, so the preferred one goes
        // last: one {x:1}, other {x:2, y:3} and resolveWithFirst true give {x:1, y:3}.
        var head = resolveWithFirst ? other : one;
        var tail = resolveWithFirst ? one : other;
        var res = new Dictionary<TKey, TValue>(head);
        foreach (KeyValuePair<TKey, TValue> kp in tail)
            res[kp.Key] = kp.Value;
        return res;
    }

    public static Dictionary<TKey, TValue> Subtract<TKey, TValue>(Dictionary<TKey, TValue> one, Dictionary<TKey, TValue> other)
    {
        var res = new Dictionary<TKey, TValue>();
        foreach (KeyValuePair<TKey, TValue> kp in one)
        {
            if (!other.ContainsKey(kp.Key))
                res.Add(kp.Key, kp.Value);
        }
        return res;
    }

    public static Dictionary<TKey, TValue> LinkWithKey<TKey, TValue>(Dictionary<TKey, TKey> keyDict, Dictionary<TKey, TValue> valueDict)
    {
        var res = new Dictionary<TKey, TValue>();
        foreach (KeyValuePair<TKey, TKey> kp in keyDict)
        {
            // Chains two lookups: keyDict {a:b} and valueDict {b:5} give {a:5}. Keys whose target
            // is missing from valueDict are dropped.
            if (valueDict.TryGetValue(kp.Value, out var value))
                res.Add(kp.Key, value);
        }
        return res;
    }

    public static void PrintAll<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
        foreach (KeyValuePair<TKey, TValue> kp in dict)
            Debug.Log("\nKey: " + kp.Key + "\nValue: " + kp.Value + "\n");
    }

    public static List<KeyValuePair<TKey, TValue>> ToList<TKey, TValue>(Dictionary<TKey, TValue> dict)
    {
        var res = new List<KeyValuePair<TKey, TValue>>();
        foreach (var kp in dict)
            res.Add(kp);
        return res;
    }
}
