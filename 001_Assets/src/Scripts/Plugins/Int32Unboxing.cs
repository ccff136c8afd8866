/*
 * Converts boxed values to int, long, double, float, string or bool. Integral input is accepted
 * only as int, short or long through the two private Try helpers, so types such as byte or uint
 * are rejected. Each public converter throws InvalidCastException when no case matches, and
 * narrowing to int uses checked arithmetic.
 */
using System;

namespace NorleTia
{
    public static class IntegerUnboxing
    {
        public static int ToInt32(object obj)
        {
            int val;
            if (TryToInt32(obj, out val))
            {
                return val;
            }
            throw new InvalidCastException("Can't cast from " + obj.GetType());
        }

        public static long ToInt64(object obj)
        {
            long longResult;
            if (TryToInt64(obj, out longResult))
            {
                return longResult;
            }
            throw new InvalidCastException("Can't cast from " + obj.GetType());
        }

        /// <summary>
        /// Float and double are taken as is; integral types go through the long path, so large long
        /// values convert without overflow.
        /// </summary>
        public static double ToDouble(object obj)
        {
            if (obj is float)
              return (float)obj;

            if (obj is double)
              return (double)obj;
            
            long longResult;
            if (TryToInt64(obj, out longResult))
            {
                return longResult;
            }
            throw new InvalidCastException("Can't cast from " + obj.GetType());
        }

        /// <summary>
        /// Doubles are narrowed to float; a long outside the int range throws OverflowException,
        /// because integers go through TryToInt32.
        /// </summary>
        public static float ToFloat(object obj)
        {
            if (obj is float)
              return (float)obj;
            if (obj is double)
              return (float)(double)obj;

            int intResult;
            if (TryToInt32(obj, out intResult))
            {
                return intResult;
            }
            throw new InvalidCastException("Can't cast from " + obj.GetType());
        }

        /// <summary>
        /// Only actual strings pass; other types are not formatted to text.
        /// </summary>
        public static string ToString(object obj)
        {
            var s = obj as string;
            if (s != null)
                return s;
            throw new InvalidCastException("Can't cast from " + obj.GetType());

        }

        /// <summary>
        /// Accepts a bool, any integer (nonzero means true) and six exact strings; matching is
        /// case-sensitive, so "TRUE" or "Yes" throws.
        /// </summary>
        internal static bool ToBoolean (object obj) {
            
            if (obj is bool)
                return (bool)obj;

            int intResult;
            if (TryToInt32(obj, out intResult))
            {
                return intResult != 0;
            }
            
            var s = obj as string;
            if (s != null) {
                switch (s) {
                case "True": 
                case "true": 
                case "yes": 
                    return true;
                case "False": 
                case "false": 
                case "no": 
                    return false;
                default: 
                    throw new InvalidCastException("Can't cast from string with value:" + s);
                }
            }
            throw new InvalidCastException("Can't cast from " + obj.GetType());
        }

        static bool TryToInt32(object obj, out int result)
        {
            if (obj is int)
            {
                result = (int)obj;
                return true;
            }
            if (obj is short)
            {
                result = (short)obj;
                return true;
            }
            if (obj is long)
            {
                // checked: a long such as 3000000000 throws OverflowException instead of wrapping
                // to a negative int.
                result = checked((int)(long)obj);
                return true;
            }
            result = 0;
            return false;
        }

        /// <summary>
        /// Widening only, so no overflow can happen here.
        /// </summary>
        static bool TryToInt64(object obj, out long result)
        {
            if (obj is int)
            {
                result = (int)obj;
                return true;
            }
            if (obj is short)
            {
                result = (short)obj;
                return true;
            }
            if (obj is long)
            {
                result = (long)obj;
                return true;
            }
            result = 0;
            return false;
        }
    }

}
