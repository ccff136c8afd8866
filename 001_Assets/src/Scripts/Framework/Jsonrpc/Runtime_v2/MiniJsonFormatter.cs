/*
 * Implements the JSON-RPC formatter on MiniJSON and the JsonObject and JsonArray types.
 */
using System;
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
            // Values that are already IObject pass through unchanged, and anything else is
            // converted by JsonObject.FromObject.
            return obj as IObject ?? JsonObject.FromObject(obj);
        }

        public ObjectOrArray Deserialize(string jsonString)
        {
            // Whatever value MiniJSON parses is handed to ObjectOrArray.GetObjectOrArray to wrap.
            return ObjectOrArray.GetObjectOrArray(MiniJSON.Json.Deserialize(jsonString));
        }

        public string Serialize(IObject obj)
        {
            var objectOrArray = obj as ObjectOrArray;
            // For an ObjectOrArray, the wrapped object is serialized, or the array when there is
            // no object, never the wrapper itself. Other IObject values are passed as they are.
            return MiniJSON.Json.Serialize(objectOrArray == null ? obj : (object)objectOrArray.valueAsObject ?? objectOrArray.valueAsArray);
        }
    }
}
