/*
 * Wraps a parsed JSON value that is either an object or an array, so callers can hold one type and
 * choose the form at run time. Instances come only from the static GetObjectOrArray(object), which
 * sets exactly one of valueAsObject or valueAsArray. Every IObject getter and setter forwards to
 * valueAsObject. Each of them throws InvalidOperationException when the wrapped value is an array.
 * Array access goes through valueAsArray directly.
 */
using System;
using System.Collections;
using NorleTia.JSON;
using UnityEngine;

namespace NorleTia {
	public sealed class ObjectOrArray : IObject {
		const string VALUE_IS_NOT_OBJECT = "Value is not object";

		/// <summary>
		/// Private, so an instance is built only by the static factory, which fills one of the two
		/// properties.
		/// </summary>
		ObjectOrArray() {
		}

		/// <summary>
		/// Non-null for an object value, and valueAsArray is then null; the reverse holds for an
		/// array value.
		/// </summary>
		public IObject valueAsObject { get; private set; }
		public IArray valueAsArray { get; private set; }

		/// <summary>
		/// Every forwarding member below has this shape: the check runs before delegation, so
		/// reading a field from an array value throws instead of returning defaultValue.
		/// </summary>
		public string GetString(string field, string defaultValue = null) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetString(field, defaultValue);
		}

		public long GetInt64(string field, long defaultValue = 0L) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetInt64(field, defaultValue);
		}

		public bool GetBoolean(string field, bool defaultValue = false) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetBoolean(field, defaultValue);
		}

		public IObject GetObject(string field, IObject defaultValue = null) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetObject(field, defaultValue);
		}

		/// <summary>
		/// Returns whatever the wrapped object returns for that field; no extra wrapping is added
		/// here.
		/// </summary>
		public ObjectOrArray GetObjectOrArray(string field) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetObjectOrArray(field);
		}

		public IArray GetArray(string field, IArray defaultValue = null) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetArray(field, defaultValue);
		}

		public double GetDouble(string field, double defaultValue = 0.0) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			return valueAsObject.GetDouble(field, defaultValue);
		}

		public void SetString(string field, string value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetString(field, value);
		}

		public void SetInt64(string field, long value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetInt64(field, value);
		}

		public void SetBoolean(string field, bool value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetBoolean(field, value);
		}

		public void SetObject(string field, IObject value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetObject(field, value);
		}

		public void SetArray(string field, IArray value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetArray(field, value);
		}

		public void SetDouble(string field, double value) {
			if (valueAsObject == null) {
				throw new InvalidOperationException(VALUE_IS_NOT_OBJECT);
			}
			valueAsObject.SetDouble(field, value);
		}

		public static ObjectOrArray GetObjectOrArray(object obj) {
			// The checks run in the order IList, IDictionary, IObject, IArray, so a value that is
			// both an IList and an IObject is wrapped as an array. Raw lists and dictionaries are
			// wrapped in a new JsonArray or JsonObject.
			var list = obj as IList;
			if (list != null) {
				return new ObjectOrArray{valueAsArray = new JsonArray(list)};
			}
			var dictionary = obj as IDictionary;
			if (dictionary != null) {
				return new ObjectOrArray{valueAsObject = new JsonObject(dictionary)};
			}
			var jsonObject = obj as IObject;
			if (jsonObject != null) {
				return new ObjectOrArray{valueAsObject = jsonObject};
			}
			var jsonArray = obj as IArray;
			if (jsonArray != null) {
				return new ObjectOrArray{valueAsArray = jsonArray};
			}
			// Any other input, including null and scalars such as strings or numbers, yields null
			// rather than an exception.
			return null;
		}

		/// <summary>
		/// Delegates to the wrapped value's own text; the literal text "null" is returned only when
		/// neither property is set.
		/// </summary>
		public override string ToString() {
			if (valueAsObject != null) {
				return valueAsObject.ToString();
			}
			if (valueAsArray != null) {
				return valueAsArray.ToString();
			}
			return "null";
		}
	}
}
