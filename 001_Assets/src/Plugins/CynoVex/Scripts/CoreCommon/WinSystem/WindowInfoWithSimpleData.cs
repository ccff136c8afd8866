/*
 * Window request carrying a string-keyed dictionary of loose values, read back through typed
 * getters. A missing key gives false, 0 or null. A present key holding another type throws
 * InvalidCastException, e.g. a long read with GetInt, since unboxing needs the exact type.
 */
using System.Collections.Generic;

namespace NorleTia.WinSystem
{
    public class WindowInfoWithSimpleData : EmptyWindowInfo
    {
        private readonly Dictionary<string, object> mData;

        public WindowInfoWithSimpleData(Dictionary<string, object> data, WindowType type, bool single, bool urgent) : base(type, single, urgent)
        {
            this.mData = data;
        }

        public bool GetBool(string key)
        {
            object value;
            if (mData.TryGetValue(key, out value))
            {
                // A stored null makes this unboxing throw NullReferenceException.
                return (bool)value;
            }
            return false;
        }

        public int GetInt(string key)
        {
            object value;
            if (mData.TryGetValue(key, out value))
            {
                return (int)value;
            }
            return default(int);
        }

        public string GetString(string key)
        {
            object value;
            if (mData.TryGetValue(key, out value))
            {
                // A stored null returns null, the same as a missing key.
                return (string)value;
            }
            return null;
        }
    }

}
