/*
 * Call gives each outgoing request a fresh id and keeps its callback until a response with that id
 * arrives. Notify sends with no id and expects nothing back. Transport text is parsed by the
 * formatter, split into single messages and routed by Handle, which sends parse and handling
 * failures to the error handler instead of throwing. The constructor subscribes to the transport,
 * and Dispose removes those subscriptions and forgets pending callbacks, which then never run.
 */
using System;
using System.Collections.Generic;
using jsonrpc.v2.packet;
using NorleTia;

namespace jsonrpc.v2
{
    /// <summary>
    /// JSON-RPC 2.0 over a transport. Incoming frames are a message or an array of messages: requests and
    /// notifications go to the notifications handler, responses to the callers of Call, the rest to the error handler.
    /// </summary>
    public class JsonRpc : IJsonRpc, IDisposable
    {
        private readonly INotificationsHandler _notificationsHandler;
        /// <summary>
        /// An entry leaves when its response arrives, with or without an error, so each callback
        /// runs at most once. Calls that never get a response stay until Dispose.
        /// </summary>
        private readonly Dictionary<long, Action<IObject>> _pendingCalls = new Dictionary<long, Action<IObject>>();
        /// <summary>
        /// The first Call pre-increments 0, so ids start at 1.
        /// </summary>
        private long _nextId;

        public JsonRpc(IJsonFormatter formatter, IJsonRpcTransport transport, IJsonRpcErrorHandler errorHandler, INotificationsHandler notificationsHandler)
        {
            if (formatter == null) throw new ArgumentNullException("formatter");
            if (transport == null) throw new ArgumentNullException("transport");
            if (errorHandler == null) throw new ArgumentNullException("errorHandler");
            if (notificationsHandler == null) throw new ArgumentNullException("notificationsHandler");

            this.formatter = formatter;
            this.transport = transport;
            this.errorHandler = errorHandler;
            _notificationsHandler = notificationsHandler;

            // Transport errors go straight to the error handler. These three subscriptions are the
            // ones Dispose removes.
            transport.OnMessage += OnMessage;
            transport.OnErrorWithText += errorHandler.OnErrorWithText;
            transport.OnErrorWithException += errorHandler.OnException;
        }

        public IJsonFormatter formatter { get; private set; }
        public IJsonRpcTransport transport { get; private set; }
        public IJsonRpcErrorHandler errorHandler { get; private set; }

        public void Call(string methodName, object parameters, Action<IObject> onResult)
        {
            var id = ++_nextId;
            // The callback is stored before posting, so a response that arrives during PostMessage
            // still finds it.
            _pendingCalls[id] = onResult;
            Post(methodName, parameters, id);
        }

        public void Notify(string methodName, object parameters)
        {
            // A null id marks a notification, which is given no callback entry.
            Post(methodName, parameters, null);
        }

        public void Dispose()
        {
            transport.OnMessage -= OnMessage;
            transport.OnErrorWithText -= errorHandler.OnErrorWithText;
            transport.OnErrorWithException -= errorHandler.OnException;
            _pendingCalls.Clear();
        }

        private void Post(string methodName, object parameters, long? id)
        {
            // Null parameters become an empty JSON object rather than being left out, and anything
            // else goes through formatter.ToJsonObject.
            var request = new JsonRpcRequest
            {
                method = methodName,
                parameters = ObjectOrArray.GetObjectOrArray(parameters == null ? formatter.CreateEmptyJsonObject() : formatter.ToJsonObject(parameters)),
                id = id
            };
            transport.PostMessage(request.ToString(formatter));
        }

        private void OnMessage(string message)
        {
            ObjectOrArray frame;
            try
            {
                // A parse exception goes to OnException and the frame is dropped, so it does not
                // propagate into the transport's event.
                frame = formatter.Deserialize(message);
            }
            catch (Exception e)
            {
                errorHandler.OnException(e);
                return;
            }
            // A null frame from the formatter is reported along with the raw text.
            if (frame == null)
            {
                errorHandler.OnErrorWithText("Not a JSON-RPC message: " + message);
                return;
            }
            // An object frame is one message. Otherwise the frame is a batch, and each element is
            // handled on its own, so one failing element does not stop the rest.
            if (frame.valueAsObject != null)
            {
                Handle(frame.valueAsObject);
                return;
            }
            for (int i = 0; i < frame.valueAsArray.Count; ++i)
            {
                Handle(frame.valueAsArray.GetObject(i));
            }
        }

        private void Handle(IObject message)
        {
            try
            {
                // Any message with a method string is passed on as incoming, whether or not it has
                // an id. The handler also receives this JsonRpc instance.
                if (message.GetString("method") != null)
                {
                    var request = new JsonRpcRequest(message);
                    _notificationsHandler.OnNotification(request.method, request.parameters, this);
                    return;
                }

                var response = new JsonRpcResponce(message);
                Action<IObject> onResult;
                // If Call gave id 3, a response with id 3 and a result runs that callback once. A
                // response with id 3 and an error goes to OnRequestError instead, and a second
                // response with id 3 goes to OnResponderNotFound. A message with no id but an
                // error is an error notification, and anything else is malformed.
                if (response.id != null && _pendingCalls.TryGetValue(response.id.Value, out onResult))
                {
                    // Removed before dispatch, so the id is freed even if the callback throws.
                    _pendingCalls.Remove(response.id.Value);
                    if (response.error != null)
                        errorHandler.OnRequestError(response);
                    else
                        onResult.Fire(response.result);
                }
                else if (response.id != null)
                    errorHandler.OnResponderNotFound(response);
                else if (response.error != null)
                    errorHandler.OnErrorNotification(response);
                else
                    errorHandler.OnWrongMessage(message);
            }
            catch (Exception e)
            {
                // Exceptions from callbacks and handlers land here as well.
                errorHandler.OnException(e);
            }
        }
    }
}
