/*
 * Wraps an IList of parsed JSON values so callers can read elements as objects, arrays or either,
 * and can serialize the list back to JSON text. Every list operation is forwarded to the wrapped
 * list, so this wrapper and any other holder of that list see the same contents. The typed getters
 * all route through private helpers that convert the raw element at an index. When a conversion
 * fails, diagnostic output is logged and then an exception is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorleTia.JSON
{
    public class JsonArray : IList, IArray
    {
        /// <summary>
        /// The list passed in is stored by reference, not copied, so writes through this wrapper
        /// change the caller's list.
        /// </summary>
        private readonly IList _data;

        public JsonArray(IList data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
			_data = data;
		}

		/// <summary>
		/// Starts with an empty List&lt;object&gt;, so Add can grow it freely.
		/// </summary>
		public JsonArray(): this(new List<object>()) {
		}
        
		/// <summary>
		/// These explicit interface members share the helpers used by the public typed getters, so
		/// both paths convert elements the same way.
		/// </summary>
		IObject IArray.GetObject(int index) {
			return this.GetObjectInternal(index);
		}
		IArray IArray.GetArray(int index) {
			return this.GetArrayInternal(index);
		}

		#region Dynamic access

		public object GetAt(int index)
        {
            return this[index];
        }
		
        #endregion Dynamic access

        #region IList Members

        public int Add(object value)
        {
            return _data.Add(value);
        }

        public void Clear()
        {
            _data.Clear();
        }

        public bool Contains(object value)
        {
            return _data.Contains(value);
        }

        public int IndexOf(object value)
        {
            return _data.IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            _data.Insert(index, value);
        }

        /// <summary>
        /// Reports false whatever the wrapped list reports; IsReadOnly below does the same.
        /// </summary>
        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Remove(object value)
        {
            _data.Remove(value);
        }

        public void RemoveAt(int index)
        {
            _data.RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return _data[index];
            }
            set
            {
                _data[index] = value;
            }
        }
        #endregion IList Members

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

        /// <summary>
        /// Returns the wrapped list itself, so code that locks the raw list and code that locks
        /// this wrapper share one monitor.
        /// </summary>
        public object SyncRoot
        {
            get { return _data; }
        }
        #endregion ICollection Members

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _data.GetEnumerator();
        }
        #endregion IEnumerable Members
        
		/// <summary>
		/// Returns null for null and the same instance for a JsonArray. That check comes first, so
		/// an existing wrapper is not wrapped again. Any other IList gets a new wrapper; anything
		/// else logs its runtime type and throws InvalidCastException.
		/// </summary>
		public static JsonArray FromObject(object o) {
			if (o == null) return null;
			var jsonArray = o as JsonArray;
			if (jsonArray != null) return jsonArray;
			var list = o as IList;
			if (o is IList) return new JsonArray(list);
			Log.Trace("Type: {0}", o.GetType());
			throw new System.InvalidCastException("IList or JsonArray expected");
		}

        public override string ToString()
        {
            return MiniJSON.Json.Serialize(this);
        }

        public string ToString(bool formatted)
        {
            var raw = ToString();
            // With formatted true, the compact text is re-indented with tabs; otherwise the
            // compact text is returned as is.
            return !formatted ? raw : JsonHelper.FormatJsonString(raw, "\t");
        }

        public JsonObject GetObject(int index) {
			return this.GetObjectInternal(index);
        }

        public JsonArray GetArray(int index) {
			return this.GetArrayInternal(index);
        }

        [System.Obsolete("Use GetArray")]
        public IArray GetJsonArray(int index) {
            return GetArray(index);
        }

        JsonObject GetObjectInternal(int index)
        {
            return JsonObject.FromObject(this[index]);
        }

        private JsonArray GetArrayInternal(int index)
        {
            try {
                // A null element casts to a null IList, which makes the constructor throw
                // ArgumentNullException; a non-list element throws the InvalidCastException caught
                // below.
                var arr = (IList)this[index];
                return new JsonArray(arr);
            } catch (InvalidCastException) {
                // Logs the whole array formatted, then the index, and rethrows the original
                // exception.
                Log.Trace(this.ToString(true));
                Log.Trace("Index: {0}", index);
                throw;
            }
        }

        public ObjectOrArray GetObjectOrArray(int index) {
			return ObjectOrArray.GetObjectOrArray(this[index]);
		}
    }
}
