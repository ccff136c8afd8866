/*
 * Extension helpers that map enum values to and from DescriptionAttribute texts and member names,
 * using the field cache of EnumTypeInfo for lookups. Value listing and random picking go over
 * Enum.GetValues.
 */
using System;
using System.ComponentModel;
using System.Reflection;

public static class EnumUtils
{
    /// <summary>
    /// Returns the DescriptionAttribute text of the member, or null when the value matches no named
    /// member or the member has no description.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        Type type = value.GetType();
        string name = Enum.GetName(type, value);

        if (name != null)
        {
            FieldInfo field = type.GetField(name);
            if (field != null)
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
                {
                    return attr.Description;
                }
            }
        }

        return null;
    }

    public static T GetValueFromDescription<T>(string description)
    {
        FieldInfo[] fields = EnumTypeInfo.GetFieldInfos(typeof(T));
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            // A member with a description is matched only by that text, never by its name; members
            // without one fall back to the name.
            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attr)
            {
                // found in attributes
                if (attr.Description == description)
                    return (T) field.GetValue(null);
            }
            else
            {
                // get by name
                if (field.Name == description)
                    return (T) field.GetValue(null);
            }
        }

        // No match yields default(T), the zero value of the enum, whether or not a member has that
        // value.
        return default(T);
    }

    public static T GetValueByLowerCaseString<T>(this string value, T defaultValue = default)
    {
        return TryGetValueByLowerCaseString<T>(value, out var enumValue) ? enumValue : defaultValue;
    }

    public static bool TryGetValueByLowerCaseString<T>(string value, out T enumValue)
    {
        FieldInfo[] values = EnumTypeInfo.GetFieldInfos(typeof(T));

        int valueCount = values.Length;
        for (int i = 0; i != valueCount; ++i)
        {
            FieldInfo field = values[i];
            // The first member whose name equals the input ignoring case wins;
            // EnumTypeInfo.CheckEnumForLowerCases can detect enums where two names collide this
            // way.
            if (string.Compare(value, field.Name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                enumValue = (T) field.GetValue(null);
                return true;
            }
        }

        enumValue = default;
        return false;
    }

    public static T[] GetValues<T>()
    {
        return (T[]) Enum.GetValues(typeof(T));
    }

    public static T GetRandomValue<T>(bool skipZeroItem, bool skipLastItem)
    {
        var values = GetValues<T>();
        return RandomUtils.GetRandomValue(values, skipZeroItem, skipLastItem);
    }
}
