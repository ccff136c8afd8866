/*
 * Stores typed values as text in a string-to-string dictionary, with optional dotted prefixes that
 * carve nested child storages out of that same dictionary. Every access runs the name through
 * buildNameCheck, which rejects empty names, checks write access for writes, and prepends the
 * prefix plus a dot. Typed setters format with StringConverter and funnel into SetValue(string,
 * string). Typed getters read through TryGetValue and parse, returning the caller's default for an
 * absent key. A child exists when its own name holds a true marker, and a child storage is another
 * InfoStorage over the same dictionary with a longer prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace NorleTia.Data {
	/// <summary>
	/// Реализация IInfoStorage поверх любого хранилища string->string
	/// </summary>
	public sealed class InfoStorage : IInfoStorage {
		/// <summary>
		/// Shared with every child storage made from this instance. It may be null only for a
		/// read-only storage, which then behaves as empty.
		/// </summary>
		IDictionary<string, string> _data;
		/// <summary>
		/// Joined to every name with a dot; null or empty means names are used as given.
		/// </summary>
		string                      _prefixName;

		public InfoStorage(
			IDictionary<string, string> data,
			string prefix = null,
			bool readOnly = false
		) {
			// A read-write storage needs a non-null, writable container. A read-only one accepts
			// either kind of container, and also a null one.
			if (data != null) {
				if (!readOnly && data.IsReadOnly) {
					throw new ArgumentException(
						"InfoStorage created read write but container is read only.", "readOnly"
					);
				}
			}
			else {
				if (!readOnly) {
					throw new ArgumentException(
						"InfoStorage created read write but container is null.", "readOnly"
					);
				}
			}
			_data = data;
			_prefixName = prefix;
			ReadOnly = readOnly;
		}
		/// <summary>
		/// Только чтение.
		/// </summary>
		public bool ReadOnly { get; private set; }
		/// <summary>
		/// Склеивает параметры, а так же делает проверки на корректность имен и доступ только по чтению.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		string buildNameCheck(string name, bool read = true) {
			// Empty names throw ArgumentNullException just as null ones do.
			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentNullException("name");
			}
			// Write checks run before prefixing, so a write on a read-only storage fails whatever
			// the key.
			if (!read) {
				if (ReadOnly) {
					throw new InvalidOperationException("InfoStorage is read only.");
				}
				if (_data == null) {
					throw new InvalidOperationException("InfoStorage container is null.");
				}
				if (_data.IsReadOnly) {
					throw new InvalidOperationException("InfoStorage container is read only.");
				}
			}
			if (!string.IsNullOrEmpty(_prefixName)) {
				// The capacity counts the dot. With prefix "player" and name "hp", the stored key
				// is "player.hp".
				var builder = new StringBuilder(name.Length + _prefixName.Length + 1);
				builder.Append(_prefixName);
				builder.Append('.');
				builder.Append(name);
				name = builder.ToString();
			}
			return name;
		}
		/// <summary>
		/// Пытается получить значение по имени.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool TryGetValue(string name, out string value) {
			// Without a container, reads miss before the name is checked, so an empty name returns
			// false here instead of throwing.
			if (_data == null) {
				value = null;
				return false;
			}
			name = buildNameCheck(name);
			return _data.TryGetValue(name, out value);
		}
		/// <summary>
		/// Проверяет, содержит ли хранилище заданное имя.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool Contains(string name) {
			if (_data == null) {
				return false;
			}
			name = buildNameCheck(name);
			return _data.ContainsKey(name);
		}
		/// <summary>
		/// Устанавливает значение.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public void SetValue(string name, string value) {
			// A null value deletes the entry, so null is never stored as a value.
			if (value == null) {
				Remove(name);
			}
			else {
				name = buildNameCheck(name, read:false);
				_data[name] = value;
			}
		}
		/// <summary>
		/// Удаляет запись, если она есть.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool Remove(string name) {
			// Write access is validated first, so removing from a read-only storage throws even
			// for an absent name.
			name = buildNameCheck(name, read:false);
			return _data.Remove(name);
		}
		#region SetValue
		/// <summary>
		/// Each typed setter formats with StringConverter and goes through SetValue(string,
		/// string), so the same null handling and write checks apply.
		/// </summary>
		public void SetValue(string name, int value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, float value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, double value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, Vector2 value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, Vector3 value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, DateTime value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, TimeSpan value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, bool value) {
			SetValue(name, StringConverter.ToString(value));
		}
		public void SetValue(string name, Guid value) {
			SetValue(name, StringConverter.ToString(value));
		}
		#endregion //SetValue
		#region GetValue
		/// <summary>
		/// Each typed getter returns defaultValue for an absent key and otherwise parses the stored
		/// text with StringConverter.
		/// </summary>
		public Guid GetGuid(string name, Guid defaultValue = default(Guid)) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToGuid(strValue);
			}
			return defaultValue;
		}
		public string GetString(string name, string defaultValue = null) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return strValue;
			}
			return defaultValue;
		}
		public int GetInt32(string name, int defaultValue = 0) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToInt32(strValue);
			}
			return defaultValue;
		}
		public float GetFloat(string name, float defaultValue = 0f) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToFloat(strValue);
			}
			return defaultValue;
		}
		public double GetDouble(string name, double defaultValue = 0L) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToDouble(strValue);
			}
			return defaultValue;
		}
		public Vector2 GetVector2(string name, Vector2 defaultValue = default(Vector2)) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToVector2(strValue);
			}
			return defaultValue;
		}
		public Vector3 GetVector3(string name, Vector3 defaultValue = default(Vector3)) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToVector3(strValue);
			}
			return defaultValue;
		}
		public DateTime GetDateTime(string name, DateTime defaultValue = default(DateTime)) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToDateTime(strValue);
			}
			return defaultValue;
		}
		public TimeSpan GetTimeSpan(string name, TimeSpan defaultValue = default(TimeSpan)) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToTimeSpan(strValue);
			}
			return defaultValue;
		}
		public bool GetBoolean(string name, bool defaultValue = false) {
			string strValue;
			if (TryGetValue(name, out strValue)) {
				return StringConverter.ToBoolean(strValue);
			}
			return defaultValue;
		}
		#endregion //GetValue
		/// <summary>
		/// Получает под-контейнер по имени, если он существует.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="readOnly">Под-контейнер будет доступен только для чтения.</param>
		/// <returns></returns>
		public IInfoStorage GetChild(string name, bool readOnly = true) {
			// A child exists only when its own name reads as true, which is the marker createChild
			// writes.
			var existed = GetBoolean(name, false);
			if (!existed) {
				return null;
			}
			// Passing read: readOnly makes a read-write request check write access here. The child
			// shares _data: with parent prefix "player" and name "inventory", its prefix becomes
			// "player.inventory".
			return new InfoStorage(_data, buildNameCheck(name, read:readOnly), readOnly);
		}
		/// <summary>
		/// Создает под-контейнер по заданному имени. Если уже существует - выбрасывает исключение.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		IInfoStorage createChild(string name) {
			// An entry with this name that is not a true marker also makes this throw, so
			// CreateChild fails on a name already holding a plain value.
			if (Contains(name)) {
				throw new InvalidOperationException("Child '" + name + "' already exists.");
			}
			// The marker is written before the child is built, so a later GetChild on this name
			// finds it.
			SetValue(name, true);
			return new InfoStorage(_data, buildNameCheck(name, read:false));
		}
		/// <summary>
		/// Получает или создает под-контейнер заданного имени.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public IInfoStorage CreateChild(string name) {
			return GetChild(name, readOnly:false) ?? createChild(name);
		}
		public IEnumerable<string> GetKeys() {
			if (string.IsNullOrEmpty(_prefixName)) {
				foreach (var key in _data.Keys) {
					yield return key;
				}
			}
			// With a prefix, only keys starting with the prefix plus a dot are yielded, with that
			// part removed. For prefix "player", "player.hp" yields "hp", and
			// "player.inventory.Count" yields "inventory.Count".
			var prefix = _prefixName + '.';
			foreach (var key in _data.Keys) {
				if (key.StartsWith(prefix)) {
					yield return key.Substring(prefix.Length, key.Length - prefix.Length);
				}
			}
		}
	}
}
