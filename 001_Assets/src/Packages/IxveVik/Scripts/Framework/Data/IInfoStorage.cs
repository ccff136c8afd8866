/*
 * Named key-value store for typed values, with nested child storages. The SetValue overloads write
 * under a name, and each typed getter reads by name and takes a default value: null, 0, false or a
 * default-constructed struct unless the caller passes another. TryGetValue and Contains work on
 * the raw string form without a type. ReadOnly tells callers whether this level accepts writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Data
{
    public interface IInfoStorage
    {
        bool ReadOnly { get; }

        bool TryGetValue(string name, out string value);
        bool Contains(string name);
        void SetValue(string name, string value);
        void SetValue(string name, int value);
        void SetValue(string name, float value);
        void SetValue(string name, double value);
        void SetValue(string name, Vector2 value);
        void SetValue(string name, Vector3 value);
        void SetValue(string name, DateTime value);
        void SetValue(string name, TimeSpan value);
        void SetValue(string name, bool value);
        void SetValue(string name, Guid value);
        
        bool Remove(string name);

        string GetString(string name, string defaultValue = null);
        int GetInt32(string name, int defaultValue = 0);
        float GetFloat(string name, float defaultValue = 0f);
        double GetDouble(string name, double defaultValue = 0d);
        Vector2 GetVector2(string name, Vector2 defaultValue = new Vector2());
        Vector3 GetVector3(string name, Vector3 defaultValue = new Vector3());
        DateTime GetDateTime(string name, DateTime defaultValue = new DateTime());
        TimeSpan GetTimeSpan(string name, TimeSpan defaultValue = new TimeSpan());
        bool GetBoolean(string name, bool defaultValue = false);
        Guid GetGuid(string name, Guid defaultValue = new Guid());

        /// <summary>
        /// readOnly defaults to true, so a caller that wants to write through the returned child
        /// must pass false.
        /// </summary>
        IInfoStorage GetChild(string name, bool readOnly = true);
        IInfoStorage CreateChild(string name);

        IEnumerable<string> GetKeys();
    }
}
