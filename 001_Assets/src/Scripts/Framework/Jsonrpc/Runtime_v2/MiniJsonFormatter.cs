using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using NorleTia;
using NorleTia.JSON;

namespace jsonrpc.v2
{
    /// <summary>
    /// JSON through MiniJSON. Plain objects (anonymous types, messages) become JSON objects of their public
    /// properties and fields.
    /// </summary>
    public class MiniJsonFormatter : IJsonFormatter
    {
        public IObject CreateEmptyJsonObject()
        {
            return new JsonObject();
        }

        public IArray CreateEmptyJsonArray()
        {
            return new JsonArray();
        }

        public IObject ToJsonObject(object obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            var value = ToJsonValue(obj);
            var jsonObject = value as IObject;
            if (jsonObject == null) throw new ArgumentException("A JSON object expected: " + obj.GetType(), "obj");
            return jsonObject;
        }

        public ObjectOrArray Deserialize(string jsonString)
        {
            return ObjectOrArray.GetObjectOrArray(MiniJSON.Json.Deserialize(jsonString));
        }

        public string Serialize(IObject obj)
        {
            return MiniJSON.Json.Serialize(ToJsonValue(obj));
        }

        private static object ToJsonValue(object value)
        {
            if (value == null || value is string || value is bool || value is char || value is Enum || value.GetType().IsPrimitive || value is decimal)
                return value;

            var objectOrArray = value as ObjectOrArray;
            if (objectOrArray != null)
                return ToJsonValue((object)objectOrArray.valueAsObject ?? objectOrArray.valueAsArray);

            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                var result = new JsonObject();
                foreach (DictionaryEntry entry in dictionary)
                    result[entry.Key.ToString()] = ToJsonValue(entry.Value);
                return result;
            }

            var list = value as IEnumerable;
            if (list != null)
            {
                var result = new JsonArray();
                foreach (var item in list)
                    result.Add(ToJsonValue(item));
                return result;
            }

            var fields = new JsonObject();
            foreach (var property in value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                    fields[property.Name] = ToJsonValue(property.GetValue(value, null));
            foreach (var field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                fields[field.Name] = ToJsonValue(field.GetValue(value));
            return fields;
        }
    }
}
