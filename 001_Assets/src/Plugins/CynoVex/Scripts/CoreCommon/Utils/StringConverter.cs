/*
 * Converts values to and from culture-invariant strings for primitives, enums, Unity vectors,
 * dates, time spans and GUIDs. Each ToX parser reads back what the matching ToString writes.
 * Numbers and booleans use the invariant culture, DateTime uses the sortable "s" pattern, TimeSpan
 * and Guid go through XmlConvert, and vectors are invariant floats joined by commas. The object
 * overload dispatches on runtime type to the typed overloads. The Try variants return a
 * caller-supplied default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Mono.Xml;
using UnityEngine;

public static class StringConverter
{
    /// <summary>
    /// Shared provider that keeps the decimal separator as '.' whatever the device locale;
    /// otherwise "1.5" could be written "1,5" and break the comma-joined vector format.
    /// </summary>
    public static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>
    /// Dispatches on the runtime type; byte and short are widened to int, so (byte)7 gives "7". Any
    /// type not listed, enums included, throws ArgumentException.
    /// </summary>
    public static string ToString(object value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        if (value is string)  return (string)value;
        if (value is bool)    return ToString((bool)value);
        if (value is int)     return ToString((int)value);
        if (value is float)   return ToString((float)value);
        if (value is double)  return ToString((double)value);
        if (value is Vector2) return ToString((Vector2)value);
        if (value is Vector3) return ToString((Vector3)value);
        if (value is TimeSpan)return ToString((TimeSpan)value);
        if (value is DateTime)return ToString((DateTime)value);
        if (value is Guid)    return ToString((Guid)value);
        if (value is byte)    return ToString((int)(byte)value);
        if (value is short)   return ToString((int)(short)value);

        throw new ArgumentException("Bad value type: " + value.GetType(), "value");
    }

    public static string ToString(float value)
    {
        return value.ToString(Invariant);
    }

    public static string ToString(int value)
    {
        return value.ToString(Invariant);
    }

    public static string ToString(double value)
    {
        return value.ToString(Invariant);
    }

    /// <summary>
    /// The "s" pattern writes yyyy-MM-ddTHH:mm:ss, dropping fractional seconds and the Kind;
    /// ToDateTime parses exactly this pattern.
    /// </summary>
    public static string ToString(DateTime value)
    {
        return value.ToString("s", Invariant);
    }

    public static DateTime ToDateTime(string value)
    {
        return DateTime.ParseExact(value, "s", Invariant);
    }

    public static string ToString(TimeSpan value)
    {
        return XmlConvert.ToString(value);
    }

    public static string ToString(bool value)
    {
        return value.ToString(Invariant);
    }

    /// <summary>
    /// bool.Parse ignores case, so "true" and "False" both work; any other text throws
    /// FormatException.
    /// </summary>
    public static bool ToBoolean(string value)
    {
        return bool.Parse(value);
    }

    public static string ToString(Guid guid)
    {
        return XmlConvert.ToString(guid);
    }

    public static Guid ToGuid(string value)
    {
        return XmlConvert.ToGuid(value);
    }

    public static TimeSpan ToTimeSpan(string value)
    {
        return XmlConvert.ToTimeSpan(value);
    }

    public static float ToFloat(string value)
    {
        return float.Parse(value, Invariant);
    }

    public static double ToDouble(string value)
    {
        return double.Parse(value, Invariant);
    }

    public static int ToInt32(string value)
    {
        return int.Parse(value, Invariant);
    }

    /// <summary>
    /// Thousands separators are allowed, so "1,234.5" counts as a float; null or plain text gives
    /// false.
    /// </summary>
    public static bool IsFloat(string value)
    {
        float o;
        return float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, Invariant, out o);
    }

    /// <summary>
    /// Returns defaultValue for null, empty, non-numeric or out-of-range input, e.g. ("abc", 5)
    /// gives 5 and ("2147483648", 0) gives 0.
    /// </summary>
    public static int TryToInt32(string value, int defaultValue)
    {
        int tmp;
        return !string.IsNullOrEmpty(value) && int.TryParse(value, NumberStyles.Integer, Invariant, out tmp) ? tmp : defaultValue;
    }

    public static bool TryToBoolean(string value, bool defaultValue)
    {
        bool tmp;
        return !string.IsNullOrEmpty(value) && bool.TryParse (value, out tmp) ? tmp : defaultValue;    
    }

    /// <summary>
    /// The constraints cannot limit T to enums, hence the runtime check. "F" writes a flags
    /// combination as names joined by ", ".
    /// </summary>
    public static string EnumToString<T> (T value) where T : struct, IFormattable, IComparable
    {
        if (!typeof(T).IsEnum)
            throw new ArgumentException("T must be an enumerated type.");
        return value.ToString("F", Invariant);
    }

    /// <summary>
    /// Name matching ignores case; an unknown name throws ArgumentException.
    /// </summary>
    public static T ToEnum<T> (string value) where T : struct, IFormattable, IComparable
    {
        if (!typeof(T).IsEnum)
            throw new ArgumentException("T must be an enumerated type.");
        return (T) Enum.Parse(typeof(T), value, true);
    }

    /// <summary>
    /// Null or empty input and names Enum.Parse rejects with ArgumentException return defaultValue;
    /// a numeric string still parses, even to an undefined value.
    /// </summary>
    public static T TryToEnum<T> (string value, T defaultValue) where T : struct, IFormattable, IComparable
    {
        if (!typeof(T).IsEnum)
            throw new ArgumentException("T must be an enumerated type.");
        if (string.IsNullOrEmpty(value))
            return defaultValue;
        try
        {
            return (T) Enum.Parse(typeof(T), value, true);
        } catch (ArgumentException)
        {
            // ignored
        }
        return defaultValue;
    }

    /// <summary>
    /// With a converter, every element, null included, goes through it; otherwise null becomes
    /// nullValue. Values are neither quoted nor escaped, so {1, null, 3} as int? gives "1,null,3".
    /// </summary>
    public static string ToCSV<T>(IEnumerable<T> arr, string separator = ",", Converter<T, string> converter = null, string nullValue = "null")
    {
        var strs = arr.Select(v => converter != null ? converter(v) : (v == null ? nullValue : v.ToString()));
        var sb = new StringBuilder();
        var first = true;
        foreach (var str in strs)
        {
            if (!first)
                sb.Append(separator);
            first = false;
            sb.Append(str);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Invariant floats joined by ',', e.g. (1.5, -2) gives "1.5,-2"; ToVector2 reads this back.
    /// </summary>
    public static string ToString(Vector2 value)
    {
        var str = new StringBuilder();
        str.Append(ToString(value.x));
        str.Append(",");
        str.Append(ToString(value.y));
        return str.ToString();
    }

    public static string ToString(Vector3 value)
    {
        var str = new StringBuilder();
        str.Append(ToString(value.x));
        str.Append(",");
        str.Append(ToString(value.y));
        str.Append(",");
        str.Append(ToString(value.z));
        return str.ToString();
    }

    /// <summary>
    /// Needs exactly two comma-separated parts and trims each, so "1.5, 2" works but "1,2,3" throws
    /// ArgumentException.
    /// </summary>
    public static Vector2 ToVector2(string value)
    {
        var strs = value.Split(new[] { ',' });
        if (strs.Length != 2)
            throw new ArgumentException("Bad Vector2 representation.", "value");
        return new Vector2(ToFloat(strs[0].Trim()), ToFloat(strs[1].Trim()));
    }

    public static Vector3 ToVector3(string value)
    {
        var strs = value.Split(new[] { ',' });
        if (strs.Length != 3)
            throw new ArgumentException("Bad Vector3 representation.", "value");
        return new Vector3(ToFloat(strs[0].Trim()), ToFloat(strs[1].Trim()), ToFloat(strs[2].Trim()));
    }

    /// <summary>
    /// The "o" round-trip pattern keeps fractional ticks and the offset or Kind, unlike
    /// ToString(DateTime); ServerDateToString writes the same pattern.
    /// </summary>
    public static DateTime ServerDateFromString(string value)
    {
        return DateTime.ParseExact(value, "o", System.Globalization.NumberFormatInfo.InvariantInfo);
    }

    public static string ServerDateToString(DateTime date)
    {
        return date.ToString("o", System.Globalization.NumberFormatInfo.InvariantInfo);
    }
}
