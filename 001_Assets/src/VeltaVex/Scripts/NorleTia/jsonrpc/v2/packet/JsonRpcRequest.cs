/*
 * JSON-RPC 2.0 request. The IObject constructor parses one, requiring a non-empty method and a
 * params value that is an object or an array, and reads an optional id. ToString writes the
 * request back with the "jsonrpc" version field.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace jsonrpc.v2.packet
{
    public class JsonRpcRequest
    {
        public JsonRpcRequest() {}

        public JsonRpcRequest([NotNull] IObject obj)
        {
            if (obj == null) throw new ArgumentNullException("obj");
            method = obj.GetString("method");
            if (method.IsNullOrEmpty()) throw new ArgumentException("Method not set", "obj");
            parameters = obj.GetObjectOrArray("params");
            if (parameters == null) throw new ArgumentException("Parameters not set", "obj");
            // long.MinValue marks a missing id, so an id equal to long.MinValue also reads as
            // absent. A request without an id is a notification in JSON-RPC 2.0.
            var n = obj.GetInt64("id", long.MinValue);
            if (n != long.MinValue)
                id = n;
        }

        public string method { get; set; }

        public ObjectOrArray parameters { get; set; }

        public long? id { get; set; }

        public string ToString(IJsonFormatter formatter)
        {
            IObject obj = formatter.CreateEmptyJsonObject();
            obj.SetString("jsonrpc", "2.0");
            obj.SetString("method", method);
            // params is written as an object when it holds one, and as an array otherwise.
            if (parameters.valueAsObject != null)
                obj.SetObject("params", parameters.valueAsObject);
            else
                obj.SetArray("params", parameters.valueAsArray);
            // A null id is left out of the output rather than written as null.
            if (id != null)
                obj.SetInt64("id", id.Value);
            return formatter.Serialize(obj);
        }
    }
}
