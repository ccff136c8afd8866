/*
 * Wraps a JsonRpcWebSocket with traffic logging, message sniffers and a receive queue drained by a
 * coroutine. Outgoing messages are logged and then posted. Each received message goes to the
 * sniffers first, and only if none claims it is it logged and raised through OnMessage. Disconnect
 * unhooks the events, disposes the inner transport, discards queued messages and stops the
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using NorleTia;
using ErrorHandling;
using JetBrains.Annotations;
using jsonrpc.v2;
using UnityEngine;

namespace Networking
{
    public class JsonRpcWebSocketTransport : IJsonRpcTransport, IDisposable
    {
        private readonly IErrorHandler _errorHandler;
        private readonly IJsonFormatter _formatter;
        private readonly List<IMessageSniffer> _sniffers = new List<IMessageSniffer>();
        /// <summary>
        /// Filled by OnTextMessage while the worker runs. It is emptied by MessageLoop or discarded
        /// by Disconnect.
        /// </summary>
        private readonly Queue<string> _receivedMessages = new Queue<string>();

        private NetworkLog _networkLog;
        private IJsonRpcTransport _webSocket;
		/// <summary>
		/// Set only while the receive coroutine should keep running. ReceivedMessagesProcessor
		/// restarts itself only while this is non-null.
		/// </summary>
		private Coroutine _worker;

        public JsonRpcWebSocketTransport(Uri uri, IErrorHandler errorHandler, IJsonFormatter formatter)
        {
            _errorHandler = errorHandler;
            _formatter = formatter;

            Connect(uri);
        }

        public JsonRpcWebSocketTransport(Uri uri)
            : this(uri, new JsonRpcErrorHandler.EmptyErrorHandler(), new MiniJsonFormatter())
        {
        }

        /// <summary>
        /// Leaves the transport unconnected with no formatter. Until Connect runs, _networkLog and
        /// _webSocket are null, so traceCalls and PostMessage throw.
        /// </summary>
        public JsonRpcWebSocketTransport()
        {
            _errorHandler = new JsonRpcErrorHandler.EmptyErrorHandler();
        }

        public bool traceCalls
        {
            get { return _networkLog.enable; }
            set { _networkLog.enable = value; }
        }

        public void Dispose()
        {
            Disconnect();
        }

        public void PostMessage(string message)
        {
            _networkLog.LogRequest(message);
            _webSocket.PostMessage(message);
        }

        public event Action<string> OnMessage;
        public event Action<string> OnErrorWithText;
        public event Action<Exception> OnErrorWithException;

        public bool isConnected
        {
            get { return _webSocket != null && _webSocket.isConnected; }
        }

        public void AddSniffer([NotNull] IMessageSniffer sniffer)
        {
            if (sniffer == null) throw new ArgumentNullException("sniffer");

            if (_sniffers.Contains(sniffer))
                throw new ArgumentException("Already added.", "sniffer");

            _sniffers.Add(sniffer);
        }

        public void RemoveSniffer([NotNull] IMessageSniffer sniffer)
        {
            if (sniffer == null) throw new ArgumentNullException("sniffer");

            _sniffers.Remove(sniffer);
        }

        public void Connect(Uri uri)
        {
            if (_webSocket != null) throw new InvalidOperationException("Already connected.");

            var webSocket = new JsonRpcWebSocket(_errorHandler);
            // Events, sends and disposal go through the object returned here. The raw socket is
            // kept only in a local so that Connect can be called on it.
            _webSocket = Model.Impl.MockRequestConfigBuilder.MakeWarpper(webSocket, _formatter);
            // A new log is created for each connection and is enabled by default. Its constructor
            // moves the previous log file aside.
            _networkLog = new NetworkLog {enable = true};
            _networkLog.SetupHints(
                new global::Networking.LogHints.BattleActionBeginTurn(),
                new global::Networking.LogHints.ClientBattleDoAction(),
                new global::Networking.LogHints.SystemExceptionCreate(),
                new global::Networking.LogHints.ClientServiceMatch3SolverTask(),
                new global::Networking.LogHints.ServiceMatch3SolverResult(),
                new global::Networking.LogHints.BattleActionUserActivity(),
                new global::Networking.LogHints.ClientBattleBattleState(),
                new global::Networking.LogHints.ClientBattleTurnFinish(),
                new global::Networking.LogHints.ClientBattleTurnStart(),
                new global::Networking.LogHints.UserJourneyStepFinish(),
                new global::Networking.LogHints.UserTutorialStart()
            );
            _webSocket.OnMessage += OnTextMessage;
            _webSocket.OnErrorWithException += OnError;
            _webSocket.OnErrorWithText += OnErrorDesc;

            webSocket.Connect(uri);
            _networkLog.LogConnect(uri);
            // Outside play mode no worker is started, so OnTextMessage handles each message
            // directly inside the socket callback instead of queuing it.
            if (Application.isPlaying)
                _worker = CoroutineHelper.Start(ReceivedMessagesProcessor());
        }

        public void Disconnect()
        {
            if (_webSocket == null) return;

            _webSocket.OnMessage -= OnTextMessage;
            _webSocket.OnErrorWithException -= OnError;
            _webSocket.OnErrorWithText -= OnErrorDesc;
            var wb = _webSocket as IDisposable;
            if (wb != null) wb.Dispose();
            _webSocket = null;
            // Messages still queued are warned about and thrown away, so they are never delivered
            // after disconnection.
            if (_receivedMessages.Count != 0)
                Log.Warning("Not all messages processed!");
            _receivedMessages.Clear();
			if (_worker == null)
				return;
			// _worker is cleared before Stop, so the finally block in ReceivedMessagesProcessor
			// does not start a replacement coroutine.
			Coroutine worker = _worker;
			_worker = null;
			CoroutineHelper.Stop(worker);
        }

        public void OnApplicationQuitting()
        {
            HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.None;
            Disconnect();
        }

        private IEnumerator ReceivedMessagesProcessor()
        {
            yield return null;
            try
            {
                var loop = MessageLoop();
                while (loop.MoveNext()) yield return loop.Current;
                yield return MessageLoop();
            }
            finally
            {
                // If the loop ends or throws while the worker is still wanted, a fresh coroutine
                // replaces it. An exception from an OnMessage subscriber therefore loses only the
                // message being handled, and later messages stay queued.
                if (_worker != null)
                    _worker = CoroutineHelper.Start(ReceivedMessagesProcessor());
            }
        }

        private IEnumerator MessageLoop()
        {
            for (; ; )
            {
                // Idles one frame while the queue is empty or OnMessage has no subscriber, so
                // messages wait in the queue until someone listens.
                if (_receivedMessages.Count == 0 || OnMessage == null)
                {
                    yield return null;
                    continue;
                }
                while (_receivedMessages.Count != 0)
                {
                    var message = _receivedMessages.Dequeue();
                    ProcessReceivedMessage(message);
                }
            }
        }

        private void ProcessReceivedMessage(string message)
        {
            if (ProcessSniffers(message)) return;
            _networkLog.LogResponse(message);
            if (OnMessage != null)
                OnMessage.Invoke(message);
        }

        private void OnErrorDesc(string reason)
        {
            OnErrorWithText.Fire(reason);
        }

        private void OnError(Exception exception)
        {
            OnErrorWithException.Fire(exception);
        }

        private void OnTextMessage(string message)
        {
			// While the worker runs, messages are queued and handled on the coroutine rather than
			// inside the socket callback.
			if (_worker != null)
			{
				_receivedMessages.Enqueue(message);
				return;
			}
			ProcessReceivedMessage(message);
        }

        private bool ProcessSniffers(string message)
        {
            // Any stops at the first sniffer that returns true, so later sniffers never see a
            // claimed message. A claimed message is neither logged nor raised.
            return _sniffers.Any(messageSniffer => messageSniffer.OnTransportReceiveMessage(this, message));
        }

    }
}
