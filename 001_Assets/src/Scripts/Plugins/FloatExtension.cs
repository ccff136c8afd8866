/*
 * Tolerance-based float comparison, and an integer test built on it.
 */
using System;

// ReSharper disable once CheckNamespace
public static class FloatExtension
{
    public static bool NearlyEqual(this float value, float compareTo, float epsilon)
    {
        // ReSharper disable once CompareOfFloatsByEqualityOperator
        if (value == compareTo)
        {
            return true;
        }

        // Runs only after the exact-equality check, which catches equal infinities whose
        // difference would be NaN.
        var absolut = Math.Abs(value - compareTo);
        return absolut < epsilon;
    }

    public static bool IsInteger(this float value, float epsilon = 1e-6f)
    {
        return value.NearlyEqual((float)Math.Round(value), epsilon);
    }
}
