/*
 * Adapts a BestHTTP WebSocket to IJsonRpcTransport. Connect creates and opens the socket and hooks
 * its callbacks. Text frames are raised through OnMessage, error descriptions through
 * OnErrorWithText and errors through OnErrorWithException, while closure is logged and reported to
 * the injected IErrorHandler. PostMessage sends only while the socket exists and is open. Dispose
 * closes and releases the socket, so a later Connect can start again.
 */
using System;
using BestHTTP.WebSocket;
using NorleTia;
using ErrorHandling;
using JetBrains.Annotations;
using jsonrpc.v2;

namespace Networking
{
    public class JsonRpcWebSocket : IJsonRpcTransport, IDisposable
    {
        private readonly IErrorHandler _errorHandler;
        [CanBeNull]
        private WebSocket _webSocket;

        public JsonRpcWebSocket(IErrorHandler errorHandler)
        {
            _errorHandler = errorHandler;
        }

        public void PostMessage(string message)
        {
            if (_webSocket == null)
                throw new InvalidOperationException("WebSocket is not connected!");

            if (!_webSocket.IsOpen)
                throw new InvalidOperationException("Connection is not open.");
            _webSocket.Send(message);
        }

        public event Action<string> OnMessage;
        public event Action<string> OnErrorWithText;
        public event Action<Exception> OnErrorWithException;

        public bool isConnected
        {
            get { return _webSocket != null && _webSocket.IsOpen; }
        }

        /// <summary>
        /// Builds an exception for an error callback that carried none. It uses the HTTP response
        /// status code and message when a response exists, and otherwise the request state.
        /// </summary>
        private static Exception CreateErrorException(WebSocket webSocket)
        {
            string message;
            if (webSocket.InternalRequest.Response != null)
            {
                message = string.Format("Response statusCode: {0}, Message: {1}",
                				webSocket.InternalRequest.Response.StatusCode,
                				webSocket.InternalRequest.Response.Message);
            }
            else
            {
                message = string.Format("Request state: {0}",
                				webSocket.InternalRequest.State);
            }

            return new Exception(message);
        }

        public void Connect(Uri uri)
        {
            if (_webSocket != null) throw new InvalidOperationException("Already connected.");

            _webSocket = new WebSocket(uri);
            _webSocket.OnMessage += OnTextMessage;
            _webSocket.OnError += OnError;
            _webSocket.OnErrorDesc += OnErrorDesc;
			_webSocket.OnClosed += OnClosed;
            // The handlers are attached before Open is called, so they are already in place for
            // any callback the opening connection raises.
            _webSocket.Open();
        }
		
		private void OnClosed(WebSocket websocket, UInt16 code, string message)
		{
			Log.Warning("Socket closed: {0} {1}", code, message);
			_errorHandler.OnConnectionClosed();
		}

        private void OnErrorDesc(WebSocket webSocket, string reason)
        {
            OnErrorWithText.Fire(reason);
        }

        private void OnError(WebSocket webSocket, Exception exception)
        {
            exception = exception ?? CreateErrorException(webSocket);

            OnErrorWithException.Fire(exception);
        }

        private void OnTextMessage(WebSocket websocket, string message)
        {
            // If there is no subscriber, the incoming message is dropped.
            if (OnMessage != null)
            {
                OnMessage.Invoke(message);
            }
        }


        public void Dispose()
        {
            if (_webSocket == null) return;

            _webSocket.Close();
            _webSocket.Dispose();
            _webSocket = null;
        }
    }
}
