/*
 * Parses a JSON-RPC 2.0 response into its version string, result, optional error and optional id.
 * Result and error are read as objects. The error becomes a nested JsonRpcResponceError with a
 * code (0 when absent), a message and data. The constants are the standard JSON-RPC error codes
 * and the server-reserved range.
 */
using System;
using NorleTia;

namespace jsonrpc.v2.packet
{
    public class JsonRpcResponce
    {
        public JsonRpcResponce(IObject jsonObject)
        {
            if (jsonObject == null)
                throw new ArgumentNullException("jsonObject");
            jsonrpc = jsonObject.GetString("jsonrpc");
            result = jsonObject.GetObject(RESULT);
            var err = jsonObject.GetObject(ERROR);
            error = err != null ? new JsonRpcResponceError(err) : null;
            // Same sentinel as in the request: long.MinValue stands for a missing id.
            var n = jsonObject.GetInt64("id", long.MinValue);
            if (n != long.MinValue)
                id = n;
        }

        public string jsonrpc { get; private set; }

        public IObject result { get; private set; }

        public JsonRpcResponceError error { get; private set; }

        public long? id { get; private set; }

        public class JsonRpcResponceError
        {
            private const string CODE = "code";
            private const string MESSAGE = "message";
            private const string DATA = "data";
            public JsonRpcResponceError(IObject json)
            {
                code = json.GetInt64(CODE, 0L);
                message = json.GetString(MESSAGE);
                data = json.GetObject(DATA);
            }

            public long code { get; private set; }
            public string message { get; private set; }
            public IObject data { get; private set; }
        }

        public const long PARSE_ERROR = -32700;
        public const long INVALID_REQUEST = -32600;
        public const long METHOD_NOT_FOUND = -32601;
        public const long INVALID_PARAMS = -32602;
        public const long INTERNAL_ERROR = -32603;
        /// <summary>
        /// The reserved range runs downward: START is -32000 and END is -32099, so a code c is in
        /// it when -32099 &lt;= c &lt;= -32000.
        /// </summary>
        public const long SERVER_RESERVED_START = -32000;
        public const long SERVER_RESERVED_END = -32099;

        const string ERROR = "error";
        const string RESULT = "result";
    }
}
