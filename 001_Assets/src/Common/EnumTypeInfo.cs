using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

public class EnumTypeInfo
{
    /// <summary>
    /// Returns the fields of an enum type.
    /// The first call caches the values, subsequent calls return the cached values.
    /// Does not allow nulls or non-enums.
    /// </summary>
    public static FieldInfo[] GetFieldInfos(Type enumType)
    {
        // A null enumType throws NullReferenceException here, before this check.
        if (!enumType.IsEnum)
            throw new InvalidOperationException("[EnumTypeInfo] enumType=" + enumType.Name);

        FieldInfo[] fieldInfos;
        // The cache has no locking, so calls must stay on one thread.
        if (Cache.TryGetValue(enumType, out fieldInfos))
            return fieldInfos;

        // The cached array is handed to every later caller, so callers must not modify it.
        fieldInfos = enumType.GetFields();
        Cache.Add(enumType, fieldInfos);
        return fieldInfos;
    }

    /// <summary>
    /// Strings can contain cultural characters that don't do normal ordinal comparisons. For instance, the string
    /// "ſ" won't pass a normal say ordinal comparison against "S", but it will pass with CurrentCultureIgnoreCase.
    /// Do a pre-check for lower casing within the type desired, but using the Invariant culture for comparing to keep
    /// it culture safe in case someone writes a turkey in their culture and tries to parse it.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void CheckEnumForLowerCases(Type enumType)
    {
        // Calls are compiled out unless UNITY_EDITOR is defined, so player builds skip this check.
        FieldInfo[] values = GetFieldInfos(enumType);

        var resolver = new Dictionary<string, FieldInfo>();
        foreach (FieldInfo value in values)
        {
            // TryGetValueByLowerCaseString matches names ignoring case. Two names equal after
            // invariant lowering would be indistinguishable, so the first such pair throws.
            string lowerString = value.Name.ToLowerInvariant();
            if (resolver.ContainsKey(lowerString))
            {
                FieldInfo otherValue = resolver[lowerString];
                throw new ArgumentException(string.Format("Type {0} not suitable for lowercase enum parsing '{1}'.ToLower() == '{2}'.ToLower()", enumType, value.Name, otherValue.Name));
            }
            resolver.Add(lowerString, value);
        }
    }

    private static readonly Dictionary<Type, FieldInfo[]> Cache = new Dictionary<Type, FieldInfo[]>();
}
