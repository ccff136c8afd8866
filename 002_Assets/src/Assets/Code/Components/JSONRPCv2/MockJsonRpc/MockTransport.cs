/*
 * Stands in front of another JSON-RPC transport so that chosen outgoing calls get canned replies.
 * PostMessage parses the outgoing text as a request, looks up a MockRequestHandler in
 * MockRequestConfig by the request's method name, and checks that handler's conditions. Requests
 * with no matching handler go straight to the inner transport. For matched requests, the handler's
 * MockResult entries are flattened into one JSON array and raised through OnMessage synchronously,
 * inside the PostMessage call. The constructor subscribes to the inner transport's three events
 * and re-raises them, so listeners get real and mocked traffic on the same events.
 */
using System;
using System.Linq;
using NorleTia.JSON;
using JetBrains.Annotations;
using jsonrpc.v2;
using jsonrpc.v2.packet;
using NorleTia;

namespace MockJsonRpc
{
    /// <summary>
    /// Wraps any transport. Calls OnMessage right after posting message.
    /// </summary>
    public class MockTransport : IJsonRpcTransport
    {
        public event Action<string> OnMessage;
        public event Action<string> OnErrorWithText;
        public event Action<Exception> OnErrorWithException;

        public bool isConnected
        {
            get { return _innerTransport.isConnected; }
        }

        readonly MockRequestConfig _config;
        readonly IJsonFormatter _formatter;
        readonly IJsonRpcTransport _innerTransport;

        public MockTransport([NotNull] MockRequestConfig config, [NotNull] IJsonRpcTransport innerTransport,
                             [NotNull] IJsonFormatter formatter)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (innerTransport == null)
                throw new ArgumentNullException("innerTransport");
            if (formatter == null)
                throw new ArgumentNullException("formatter");

            _config = config;
            _innerTransport = innerTransport;
            _formatter = formatter;

            _innerTransport.OnMessage += OnMessageReceived;
            _innerTransport.OnErrorWithException += OnErrorWithExceptionReceived;
            _innerTransport.OnErrorWithText += OnErrorWithTextReceived;
        }

        void OnErrorWithTextReceived(string obj)
        {
            if (OnErrorWithText != null)
                OnErrorWithText(obj);
        }

        void OnErrorWithExceptionReceived(Exception obj)
        {
            if (OnErrorWithException != null)
                OnErrorWithException(obj);
        }

        void OnMessageReceived(string obj)
        {
            if (OnMessage != null)
                OnMessage(obj);
        }

        public void PostMessage(string message)
        {
            var json = new JsonObject(message);
            var request = new JsonRpcRequest(json);
            var mockRequestHandler = _config.GetMockRequestHandler(request.method);
            // A missing handler, or one whose conditions reject the request, leaves the message
            // entirely to the inner transport and produces no mock reply.
            if (mockRequestHandler == null
                || !mockRequestHandler.conditions.Check(request))
            {
                PassThru(message);
                return;
            }

            // With needPassThru set, the real server still receives the call, but execution
            // continues, so the mock replies below are raised as well.
            if (mockRequestHandler.needPassThru)
            {
                PassThru(message);
            }

            // Without subscribers nobody can receive the replies, so they are not built.
            if (OnMessage == null)
                return;

            // All replies go into a single array even when only one is produced; for example, two
            // results yield "[{...},{...}]".
            var jsonArray = new JsonArray();
            foreach (var jsonRpcRequest in mockRequestHandler.verbarimResponces.SelectMany(x=>x.BuildResponces()))
            {
                jsonArray.Add(MakeObject(jsonRpcRequest, _formatter));
            }

            OnMessage(jsonArray.ToString());
        }

        static IObject MakeObject(JsonRpcRequest request, IJsonFormatter formatter)
        {
            var formatter1 = formatter;
            var result = formatter1.CreateEmptyJsonObject();
            result.SetString("jsonrpc", "2.0");
            result.SetString("method", request.method);

            // Params are written as an object when the request holds one, otherwise as an array.
            if (request.parameters.valueAsObject != null)
            {
                result.SetObject("params", request.parameters.valueAsObject);
            }
            else
            {
                result.SetArray("params", request.parameters.valueAsArray);
            }

            // The id field is left out when the request has none.
            if (request.id != null)
            {
                result.SetInt64("id", (long)request.id);
            }

            return result;

        }


        void PassThru(string message)
        {
            _innerTransport.PostMessage(message);
        }
    }
}
