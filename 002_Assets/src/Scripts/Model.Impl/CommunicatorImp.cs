/*
 * Wraps a JSON-RPC connection as the game's communicator. Send turns arguments into a JSON object,
 * lets the user info set up that object and sends it as a notification. Incoming notifications
 * flow from the outer handler given at construction into an inner handler, to which Subscribe
 * attaches further handlers. Dispose detaches the inner handler from the outer one and blocks
 * later Send and Subscribe calls. User-to-user messages go out under "notify.user2user" with the
 * payload in "proxyData" and come back as OnUserMessage events.
 */
using System;
using jsonrpc.v2;
using JetBrains.Annotations;
using Main;
using Networking;
using Object = System.Object;
using NorleTia;

namespace Model.Impl
{
    public class Communicator : ICommunicator
    {
        readonly JsonRpc _jsonRpc;
        readonly JsonRpcNotificationsHandler _innerNotificationsHandler = new JsonRpcNotificationsHandler();
        readonly JsonRpcNotificationsHandler _outerNotificationsHandler;
        readonly IGameModel _model;
        
        ///<summary> Id of instance for logging purpose </summary>
        public int instanceId { get; private set; }
        /// <summary>
        /// Shared by all instances and raised once per construction, so instances get 0, 1, 2 and
        /// so on for log messages.
        /// </summary>
        static int _nextInstanceId;
        bool _isDisposed;

        public Communicator([NotNull] JsonRpc jsonRpc, [NotNull] JsonRpcNotificationsHandler notificationsHandler, IGameModel model)
        {
            if (jsonRpc == null)
                throw new ArgumentNullException("jsonRpc");
            if (notificationsHandler == null)
                throw new ArgumentNullException("notificationsHandler");

            _model = model;
            _jsonRpc = jsonRpc;

            _outerNotificationsHandler = notificationsHandler;
            // Subscribers attach to the inner handler, so unhooking it in Dispose cuts every
            // subscriber off from incoming notifications in one step.
            _outerNotificationsHandler.Subscribe(_innerNotificationsHandler);

            _innerNotificationsHandler.On("client.notify.user2user", OnUserToUserNotifHandler);

            instanceId = _nextInstanceId++;
        }

        public IUserInfo userInfo
        {
            get { return _model.userInfo; }
        }

        public event Action<long, IObject> OnUserMessage;

        public void SendMessageToUser(long userId, [NotNull] IObject message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            var req = _jsonRpc.formatter.CreateEmptyJsonObject();
            req.SetInt64("idReceiver", userId);
            req.SetObject("proxyData", message);

            Send("notify.user2user", req);
        }

        public void Subscribe([NotNull] INotificationsHandler handler)
        {
            if (_isDisposed)
                throw new InvalidOperationException("Communicator is disposed");
            if (handler == null)
                throw new ArgumentNullException("handler");

            _innerNotificationsHandler.Subscribe(handler);
        }

        public void Unsubscribe([NotNull] INotificationsHandler handler)
        {
            // No disposed check here, so handlers can still be removed after Dispose.
            if (handler == null)
                throw new ArgumentNullException("handler");

            _innerNotificationsHandler.Unsubscribe(handler);
        }

        public void Send([NotNull] string message, Object args = null)
        {
            if (_isDisposed)
                throw new InvalidOperationException("Communicator is disposed #" + instanceId);
            if (string.IsNullOrEmpty(message))
                throw new ArgumentException("Value cannot be null or empty.", "message");

            if (!isConnected)
                Game.RestartWithError("Transport not connected yet: " + message + " #" + instanceId);

            // Null args become an empty JSON object, so SetupRequestObject receives an object to
            // fill either way.
            var obj = args != null ? _jsonRpc.formatter.ToJsonObject(args) : _jsonRpc.formatter.CreateEmptyJsonObject();
            _model.userInfo.SetupRequestObject(obj);

            // Notify sends a JSON-RPC notification, which carries no id and expects no reply.
            _jsonRpc.Notify(message, obj);
        }

        public IJsonRpcErrorHandler errorHandler
        {
            get { return _jsonRpc.errorHandler; }
        }

        public IJsonFormatter formatter
        {
            get { return _jsonRpc.formatter; }
        }

        public bool isConnected
        {
            // Each link is null-checked so an absent transport reads as not connected instead of
            // throwing.
            get { return _jsonRpc != null && _jsonRpc.transport != null && _jsonRpc.transport.isConnected; }
        }

        public void Dispose()
        {
            _outerNotificationsHandler.Unsubscribe(_innerNotificationsHandler);

            _isDisposed = true;
        }

        void OnUserToUserNotifHandler(ObjectOrArray obj)
        {
            var id = obj.GetInt64("idSender");
            var proxy = obj.GetObject("proxyData");

            OnUserMessage.Fire(id, proxy);
        }
    }
}
