/*
 * Reopens the JSON-RPC WebSocket transport instead of a full restart, but only if the server sent
 * a message within the allowed silence window. Every incoming message restarts a stopwatch, and
 * ReconnectSocket compares it with the window before cycling the connection and re-registering it
 * with the ping service.
 */
namespace ErrorHandling
{
    using System;
    using System.Diagnostics;

    using NorleTia;

    using JetBrains.Annotations;

    using Networking;

    public class SocketReconnector
    {
        #region Constants

        /// <summary>
        /// Default window in minutes: a reconnect two minutes after the last message proceeds,
        /// while one after four minutes returns false.
        /// </summary>
        const double DEFAULT_INTERVAL = 3; //MINUTES нет ответа - ошибка ;

        #endregion

        #region Fields

        [NotNull]
        readonly JsonRpcWebSocketTransport _transport;

        readonly Uri _connectUri;

        readonly TimeSpan _timeOfSilenceAllowed;

        Stopwatch _timeFromLastMessage = Stopwatch.StartNew();
        #endregion

        #region Constructors

        [UsedImplicitly]
        public SocketReconnector([NotNull] JsonRpcWebSocketTransport transport, Uri connectUri, double minutesOfSilenceAllowed = DEFAULT_INTERVAL)
        {
            if (transport == null)
                throw new ArgumentNullException("transport");

            _timeOfSilenceAllowed = TimeSpan.FromMinutes(minutesOfSilenceAllowed);
            _transport = transport;
            _connectUri = connectUri;


            _transport.OnMessage += TransportOnMessage;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set by the owner; ReconnectSocket throws while it is false.
        /// </summary>
        public bool isAllowedForReconnect { get; set; }

        #endregion

        #region Public methods

        public bool ReconnectSocket()
        {
            if (!isAllowedForReconnect)
                throw new InvalidOperationException("Reconnect not allowed");

            if (_timeFromLastMessage.Elapsed > _timeOfSilenceAllowed)
                return false;

            // The ping service is detached and reset before the transport is cycled, and attached
            // again after Connect; true means this sequence was issued.
            PingService.instance.Unregister(_transport);
            PingService.instance.Reset();

            _transport.Disconnect();
            _transport.Connect(_connectUri);

            PingService.instance.Init(_transport);

            Log.Trace("Socket automatically reconnected.");

            return true;
        }
        #endregion

        #region Class Methods

        void TransportOnMessage(string obj)
        {
            _timeFromLastMessage= Stopwatch.StartNew();
        }
        #endregion
    }
}
