/*
 * Wraps a non-generic dictionary as a mutable JSON object. It can be empty, built around a
 * caller's dictionary, parsed from JSON text by MiniJSON, or built by reflection from any object's
 * public instance properties and fields. Reads go through the indexer, which turns a missing key
 * into null. So each typed getter returns its default for an absent field and a null one alike,
 * and converts other values with the invariant culture. Nested objects and arrays are wrapped as
 * JsonObject or JsonArray when read, and ToString serializes the whole tree back with MiniJSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace NorleTia.JSON
{
    public class JsonObject : IDictionary, IObject
    {
        /// <summary>
        /// This is the only store, and most dictionary members forward to it, so a change made
        /// through the wrapper and one made through the caller's own reference are the same change.
        /// </summary>
        private readonly IDictionary _data;

        public JsonObject(IDictionary data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            _data = data;
        }

        public JsonObject() : this(new Dictionary<string, object>())
        {
        }

        /// <summary>
        /// ParseObject runs before the chained constructor, so text that doesn't parse to a
        /// dictionary, such as a JSON array, throws FormatException and no object is made.
        /// </summary>
        public JsonObject(string json) : this(ParseObject(json))
        {
        }

        static IDictionary ParseObject(string json)
        {
            var data = MiniJSON.Json.Deserialize(json) as IDictionary;
            if (data == null)
            {
                throw new FormatException("JSON object expected: " + json);
            }
            return data;
        }

        /// <summary>
        /// The object itself, a dictionary wrapped, or any other object as a JSON object of its public properties and fields.
        /// </summary>
        public static JsonObject FromObject(object o)
        {
            // Null gives null, a JsonObject comes back as the same instance, and any other
            // dictionary is wrapped without being copied.
            if (o == null) return null;
            var jsonObject = o as JsonObject;
            if (jsonObject != null) return jsonObject;
            var dictionary = o as IDictionary;
            if (dictionary != null) return new JsonObject(dictionary);
            var result = new JsonObject();
            // Only readable, non-indexed properties are taken; for a value type, a property of its
            // own type is skipped, since converting it would reflect the same type again without
            // end.
            foreach (var property in o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (property.CanRead && property.GetIndexParameters().Length == 0
                    && !(o.GetType().IsValueType && property.PropertyType == o.GetType()))
                    result[property.Name] = ToJsonValue(property.GetValue(o, null));
            // Fields follow the properties and go through the same conversion.
            foreach (var field in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                result[field.Name] = ToJsonValue(field.GetValue(o));
            return result;
        }

        static object ToJsonValue(object value)
        {
            // Strings and dictionaries are kept here, before the IEnumerable test below; otherwise
            // a string would become an array of chars and a dictionary an array of its entries.
            if (value == null || value is string || value is Enum || value.GetType().IsPrimitive || value is decimal
                || value is IDictionary || value is IObject || value is IArray)
                return value;
            var list = value as IEnumerable;
            // A non-enumerable value becomes a nested object; a list becomes a JsonArray with each
            // item converted the same way, so a List<int> of 1 and 2 gives [1,2].
            if (list == null)
                return FromObject(value);
            var array = new JsonArray();
            foreach (var item in list)
                array.Add(ToJsonValue(item));
            return array;
        }

        #region Typed access

        public string GetString(string field, string defaultValue = null)
        {
            var value = this[field];
            // Numbers are read in invariant form, so 1.5 gives "1.5" whatever the device culture.
            return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public long GetInt64(string field, long defaultValue = 0L)
        {
            var value = this[field];
            // For example, the string "42" gives 42 and 3.7 rounds to 4; a value Convert can't
            // handle, like "abc", throws instead of returning the default.
            return value == null ? defaultValue : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(string field, bool defaultValue = false)
        {
            var value = this[field];
            return value == null ? defaultValue : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public double GetDouble(string field, double defaultValue = 0.0)
        {
            var value = this[field];
            return value == null ? defaultValue : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public JsonObject GetObject(string field)
        {
            // A missing or null field gives null; a dictionary value is wrapped over the same
            // storage, so edits to the result change this object.
            return FromObject(this[field]);
        }

        IObject IObject.GetObject(string field, IObject defaultValue)
        {
            // Falls back to the default only when the field gives null.
            return (IObject)GetObject(field) ?? defaultValue;
        }

        public JsonArray GetArray(string field)
        {
            return JsonArray.FromObject(this[field]);
        }

        IArray IObject.GetArray(string field, IArray defaultValue)
        {
            return (IArray)GetArray(field) ?? defaultValue;
        }

        public ObjectOrArray GetObjectOrArray(string field)
        {
            return ObjectOrArray.GetObjectOrArray(this[field]);
        }

        public void SetString(string field, string value)
        {
            this[field] = value;
        }

        public void SetInt64(string field, long value)
        {
            this[field] = value;
        }

        public void SetBoolean(string field, bool value)
        {
            this[field] = value;
        }

        public void SetDouble(string field, double value)
        {
            this[field] = value;
        }

        public void SetObject(string field, IObject value)
        {
            this[field] = value;
        }

        public void SetArray(string field, IArray value)
        {
            this[field] = value;
        }

        #endregion Typed access

        #region IDictionary Members

        public object this[object key]
        {
            // The Contains check makes a missing key read as null whatever the wrapped
            // dictionary's own indexer does; the setter adds or replaces.
            get { return _data.Contains(key) ? _data[key] : null; }
            set { _data[key] = value; }
        }

        public void Add(object key, object value)
        {
            // Unlike the indexer's setter, Add throws on an existing key, as IDictionary requires.
            _data.Add(key, value);
        }

        public bool Contains(object key)
        {
            return _data.Contains(key);
        }

        public void Remove(object key)
        {
            _data.Remove(key);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public ICollection Keys
        {
            get { return _data.Keys; }
        }

        public ICollection Values
        {
            get { return _data.Values; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        #endregion IDictionary Members

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            _data.CopyTo(array, index);
        }

        public int Count
        {
            get { return _data.Count; }
        }

        public bool IsSynchronized
        {
            get { return _data.IsSynchronized; }
        }

        public object SyncRoot
        {
            // The lock object is the wrapped dictionary itself.
            get { return _data; }
        }

        #endregion ICollection Members

        public override string ToString()
        {
            return MiniJSON.Json.Serialize(this);
        }

        public string ToString(bool formatted)
        {
            var raw = ToString();
            // With formatted false, the compact MiniJSON text is returned unchanged.
            return !formatted ? raw : JsonHelper.FormatJsonString(raw, "\t");
        }

        public string ToReadableString()
        {
            return ToString(true);
        }
    }
}
