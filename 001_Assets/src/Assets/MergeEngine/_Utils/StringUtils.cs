/*
 * String and number formatting helpers: time as unit lists or clock text, short K/M/B/T numbers,
 * zero padding, digit grouping, line-break and slash normalization, and small string extensions.
 * Both time-unit formatters split seconds into a four-slot array (days, hours, minutes, seconds)
 * and print a window of adjacent units, starting at the first non-zero one. TimeToString builds
 * clock text with the padding from NormalizeNumber. Localized text comes from
 * LocaleExtension.GetText with the current locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class StringUtils
{
    /// <summary>
    /// Unit names are indexed 0 to 3 as days, hours, minutes and seconds, matching the slots the
    /// time formatters fill. A default instance has inited false and null names, and the formatters
    /// index names without checking.
    /// </summary>
    public struct LocTimeNames
    {
        public readonly string[] names;

        public readonly bool inited;

        public LocTimeNames(string days, string hours, string minutes, string seconds)
        {
            string[] array = new string[4];
            array[0] = days;
            array[1] = hours;
            array[2] = minutes;
            array[3] = seconds;
            names = array;
            inited = true;
        }
    }

    public class NegativeTimeException : Exception
    {
        public NegativeTimeException()
        {
        }

        public NegativeTimeException(string message)
            : base(message)
        {
        }
    }

    public static string TimeToFormatString(int seconds, LocTimeNames locTimeNames, bool showDays = true, int maxValuesInTime = 2, bool showZeroValues = false)
    {
        int[] array = new int[4];
        TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
        if (showDays)
        {
            array[0] = timeSpan.Days;
            array[1] = timeSpan.Hours;
        }
        else
        {
            array[0] = 0;
            // Without days, whole hours pile up in the hours slot, so 90000 seconds gives 25 hours
            // instead of 1 day 1 hour.
            array[1] = Mathf.FloorToInt((float)timeSpan.TotalHours);
        }
        array[2] = timeSpan.Minutes;
        array[3] = timeSpan.Seconds;
        int num = 0;
        // The search stops at the seconds slot, so an input of 0 still prints one value.
        for (; num < array.Length - 1; num++)
        {
            if (array[num] != 0)
            {
                break;
            }
        }
        // The window holds at most maxValuesInTime units from the first non-zero one. A value of 0
        // or less leaves it empty, and the result is an empty string.
        int num2 = Mathf.Min(array.Length, num + maxValuesInTime);
        int num3 = num2 - 1;
        // Trailing zero units are dropped. For 3600 seconds with default arguments, the slots are
        // 0,1,0,0 and the window is hours and minutes, so only hours is printed.
        if (!showZeroValues)
        {
            for (; num3 > num; num3--)
            {
                if (array[num3] != 0)
                {
                    break;
                }
            }
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = num; i <= num3; i++)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(' ');
            }
            // When zeros are shown, units after the first are padded to two digits, so 3600
            // seconds prints 1 for hours and 00 for minutes.
            if (showZeroValues)
            {
                if (i == num)
                {
                    stringBuilder.Append(array[i].ToString("0"));
                }
                else
                {
                    stringBuilder.Append(array[i].ToString("00"));
                }
            }
            else
            {
                stringBuilder.Append(array[i]);
            }
            stringBuilder.Append(locTimeNames.names[i]);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Units are chosen as in TimeToFormatString with showZeroValues false. Each unit's text comes
    /// from LocaleExtension.GetText, with names[i] as the key and the unit's count as "value".
    /// </summary>
    public static string TimeToFormatStringPlural(int seconds, LocTimeNames locTimeNames, bool showDays = true, int maxValuesInTime = 2)
    {
        int[] array = new int[4];
        TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
        if (showDays)
        {
            array[0] = timeSpan.Days;
            array[1] = timeSpan.Hours;
        }
        else
        {
            array[0] = 0;
            array[1] = Mathf.FloorToInt((float)timeSpan.TotalHours);
        }
        array[2] = timeSpan.Minutes;
        array[3] = timeSpan.Seconds;
        int num = 0;
        for (; num < array.Length - 1; num++)
        {
            if (array[num] != 0)
            {
                break;
            }
        }
        int num2 = Mathf.Min(array.Length, num + maxValuesInTime);
        int num3 = num2 - 1;
        while (num3 > num)
        {
            if (array[num3] != 0)
            {
                break;
            }
            num3--;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = num; i <= num3; i++)
        {
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append(LocaleExtension.GetText(Locale.currentLocale, locTimeNames.names[i], (long)array[i], "value"));
        }
        return stringBuilder.ToString();
    }

    public static string TimeToString(int seconds, bool showZeroHours = true)
    {
        if (seconds < 0)
        {
            throw new NegativeTimeException("getTimeText() negative time!");
        }
        StringBuilder stringBuilder = new StringBuilder();
        TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
        // Hours come from TotalHours and are not wrapped at 24: 90000 seconds gives 25:00:00, and
        // 3725 gives 01:02:05.
        int num = Mathf.FloorToInt((float)timeSpan.TotalHours);
        // With showZeroHours false, the hours part is left out only under an hour, so 125 seconds
        // gives 02:05.
        if (showZeroHours || num > 0)
        {
            NormalizeNumber(stringBuilder, num);
            stringBuilder.Append(':');
        }
        NormalizeNumber(stringBuilder, timeSpan.Minutes);
        stringBuilder.Append(':');
        NormalizeNumber(stringBuilder, timeSpan.Seconds);
        return stringBuilder.ToString();
    }

    public static string ToShortNumberString(double value, IFormatProvider formatProvider = null)
    {
        if (formatProvider == null)
        {
            formatProvider = NumberFormatInfo.CurrentInfo;
        }
        if (value == 0.0)
        {
            return "0";
        }
        string empty = string.Empty;
        double num = 1.0 * value;
        // Each threshold overrides the one before, so the largest matching suffix wins: 1234567
        // gives 1.23M. Rounding happens only in formatting, so 999999 prints as 1000K. Negative
        // values get no suffix.
        if (value >= 1000.0)
        {
            empty = "K";
            num = value / 1000.0;
        }
        if (value >= 1000000.0)
        {
            empty = "M";
            num = value / 1000000.0;
        }
        if (value >= 1000000000.0)
        {
            empty = "B";
            num = value / 1000000000.0;
        }
        if (value >= 1.0E+12)
        {
            empty = "T";
            num = value / 1.0E+12;
        }
        return string.Format(formatProvider, "{0:0.##}{1}", num, empty);
    }

    public static string NormalizeNumber(int value, int minLength = 2)
    {
        StringBuilder stringBuilder = new StringBuilder();
        NormalizeNumber(stringBuilder, value, minLength);
        return stringBuilder.ToString();
    }

    public static void NormalizeNumber(StringBuilder sb, int value, int minLength = 2)
    {
        // For each digit position up to minLength, a '0' is added while the value has fewer
        // digits. Value 7 with minLength 3 gives 007; 123 stays 123.
        DebugUtils.Assert(minLength >= 2, "normalizeNumber() Unnecessary normalizing!");
        int num = 10;
        for (int i = 1; i < minLength; i++)
        {
            if (value < num)
            {
                sb.Append('0');
            }
            num *= 10;
        }
        sb.Append(value);
    }

    /// <summary>
    /// True for null, for the empty string and for the text "0". Being an extension method, it can
    /// be called on a null reference.
    /// </summary>
    public static bool IsEmptyOrZero(this string str)
    {
        return str == null || str.Length == 0 || str == "0";
    }

    public static void SetNullToEmpty(ref string str)
    {
        if (str == null)
        {
            str = string.Empty;
        }
    }

    /// <summary>
    /// Separator characters that ExtractNumbersChars keeps inside the text and trims from its ends.
    /// </summary>
    private static readonly char[] NUMBER_ADDITIONAL_CHARS = new char[3] { ' ', ',', '.' };

    public static string FormatNumber(int value, int groupBy = 3, char separator = ' ')
    {
        StringBuilder stringBuilder = new StringBuilder(value.ToString());
        // Separators are inserted from the right, stepping left by groupBy, so positions still to
        // the left stay valid: 1234567 becomes 1 234 567.
        for (int num = stringBuilder.Length - groupBy; num > 0; num -= groupBy)
        {
            stringBuilder.Insert(num, separator);
        }
        return stringBuilder.ToString();
    }

    public static string Join<T>(IList<T> values, string separator)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < values.Count; i++)
        {
            if (i > 0)
            {
                stringBuilder.Append(separator);
            }
            stringBuilder.Append(values[i]);
        }
        return stringBuilder.ToString();
    }

    public static T ParseEnum<T>(string value)
    {
        return EnumUtils.GetValueByLowerCaseString<T>(value, default(T));
    }

    public static bool TryParseEnum<T>(string value, out T enumValue)
    {
        return EnumUtils.TryGetValueByLowerCaseString<T>(value, out enumValue);
    }

    public static string NormalizeLineBreaks(string str)
    {
        StringBuilder stringBuilder = new StringBuilder(str);
        NormalizeLineBreaks(stringBuilder);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Order matters. CRLF pairs are collapsed first so they are not doubled, lone CR then becomes
    /// LF, and last every LF is widened to CRLF.
    /// </summary>
    public static void NormalizeLineBreaks(StringBuilder sb)
    {
        sb.Replace("\r\n", "\n");
        sb.Replace("\r", "\n");
        sb.Replace("\n", "\r\n");
    }

    public static string Reverse(this string str)
    {
        char[] array = str.ToCharArray();
        Array.Reverse(array);
        return new string(array);
    }

    public static string ExtractNumbersChars(this string str)
    {
        StringBuilder stringBuilder = new StringBuilder(str);
        // Walking backwards keeps the indices of unvisited characters stable while removing.
        // Digits, spaces, commas and periods survive, and separators are then trimmed from the
        // ends: "Price: 1,200.50 $" gives "1,200.50".
        for (int num = stringBuilder.Length - 1; num >= 0; num--)
        {
            if (!ArrayHelper.Exists(NUMBER_ADDITIONAL_CHARS, stringBuilder[num]) && !char.IsNumber(stringBuilder[num]))
            {
                stringBuilder.Remove(num, 1);
            }
        }
        return stringBuilder.ToString().Trim(NUMBER_ADDITIONAL_CHARS);
    }

    public static string ConvertToStringIfNull(this string str)
    {
        if (str == null)
        {
            return "null";
        }
        return str;
    }

    /// <summary>
    /// Builds the longest common prefix. Each pass checks every string at position num and stops
    /// when one is too short or differs: {"abc", "abd"} gives "ab", and an empty collection gives
    /// "". The sequence is enumerated once per character position.
    /// </summary>
    public static string GetCommonStartPartOfAll(IEnumerable<string> allStrings)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int num = 0;
        while (true)
        {
            // '\0' marks that no string has supplied a character for this position yet.
            char c = '\0';
            foreach (string allString in allStrings)
            {
                if (allString.Length <= num)
                {
                    return stringBuilder.ToString();
                }
                if (c == '\0')
                {
                    c = allString[num];
                }
                else if (c != allString[num])
                {
                    return stringBuilder.ToString();
                }
            }
            if (c == '\0')
            {
                return stringBuilder.ToString();
            }
            stringBuilder.Append(c);
            num++;
        }
    }

    public static string FirstLetterToUpper(this string str)
    {
        if (str == null)
        {
            return null;
        }
        // char.ToUpper uses the current culture. Strings of length 0 or 1 go through
        // string.ToUpper instead.
        if (str.Length > 1)
        {
            return char.ToUpper(str[0]) + str.Substring(1);
        }
        return str.ToUpper();
    }

    public static string AddSlashes(this string str)
    {
        StringBuilder stringBuilder = new StringBuilder(str);
        // Backslashes are escaped before quotes, so the backslashes added for quotes are not
        // doubled: a"b becomes a\"b.
        stringBuilder.Replace("\\", "\\\\");
        stringBuilder.Replace("\"", "\\\"");
        return stringBuilder.ToString();
    }

    public static string NormalizeSlashes(this string str, bool deleteEndSlash = false)
    {
        StringBuilder stringBuilder = new StringBuilder(str);
        stringBuilder.Replace('\\', '/');
        int num = str.Length - 1;
        // The trailing check looks at the unconverted string, so either slash kind counts. Only
        // one trailing slash is removed, so "a//" becomes "a/".
        if (deleteEndSlash && num >= 0 && str.LastIndexOfAny(new char[2] { '/', '\\' }) == num)
        {
            stringBuilder.Remove(num, 1);
        }
        return stringBuilder.ToString();
    }

    public static string ToDollarPrice(this int price)
    {
        return "$" + price;
    }

    public static string ToDollarPrice(this float price)
    {
        return "$" + price;
    }

    public static string ToVkPrice(this int price)
    {
        return LocaleExtension.GetText(Locale.currentLocale, "vk_currency", (long)price, "value");
    }

    public static string TrimLastCharacter(this string str)
    {
        // Null and empty strings are returned unchanged.
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        return str.Substring(0, str.Length - 1);
    }
}
