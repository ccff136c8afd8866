/*
 * Dispatches JSON-RPC notifications by method name and also forwards each one to other subscribed
 * handlers. A notification first runs the single action registered with On for its method, if
 * there is one. It then goes to every handler added with Subscribe, in the order they were
 * subscribed. Both On overloads store a wrapper in the same dictionary keyed by method, and the
 * one-argument form drops the rpc context.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;
using jsonrpc.v2;

namespace Networking
{
    public class JsonRpcNotificationsHandler : INotificationsHandler
    {
        /// <summary>
        /// Holds one action per method name. A second On for the same name throws from
        /// Dictionary.Add, so callers must call Off or OffAll first.
        /// </summary>
        private readonly Dictionary<string, Action<ObjectOrArray, IJsonRpc>> _handlers = new Dictionary<string, Action<ObjectOrArray, IJsonRpc>>();
        private readonly List<INotificationsHandler> _notificationSubscriptions = new List<INotificationsHandler>();

        public void OnNotification([NotNull] string method, [NotNull] ObjectOrArray parameters, [NotNull] IJsonRpc context)
        {
            if (parameters == null) throw new ArgumentNullException("parameters");
            if (context == null) throw new ArgumentNullException("context");
            if (string.IsNullOrEmpty(method)) throw new ArgumentException("Value cannot be null or empty.", "method");

            Action<ObjectOrArray, IJsonRpc> action;
            // A method with no registered action is not an error, and the notification still
            // reaches the subscribers below.
            if (_handlers.TryGetValue(method, out action))
                action(parameters, context);

            // Iterates a copy of the subscriber list, so a subscriber that subscribes or
            // unsubscribes during its callback does not break the enumeration. Such changes apply
            // from the next notification.
            new List<INotificationsHandler>(_notificationSubscriptions).ForEach(x => x.OnNotification(method, parameters, context));
        }

        public void On([NotNull] string method, [NotNull] Action<ObjectOrArray> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            if (string.IsNullOrEmpty(method)) throw new ArgumentException("Value cannot be null or empty.", "method");

            Action<ObjectOrArray, IJsonRpc> action = (args, rpc) =>
            {
                try
                {
                    handler.Invoke(args);
                }
                finally
                {
                }
            };
            _handlers.Add(method, action);
        }

        public void On([NotNull] string method, [NotNull] Action<ObjectOrArray, IJsonRpc> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            if (string.IsNullOrEmpty(method)) throw new ArgumentException("Value cannot be null or empty.", "method");

            Action<ObjectOrArray, IJsonRpc> action = (args, rpc) =>
            {
                try
                {
                    handler.Invoke(args, rpc);
                }
                finally
                {
                }
            };
            _handlers.Add(method, action);
        }

        public void Off([NotNull] string method)
        {
            if (string.IsNullOrEmpty(method)) throw new ArgumentException("Value cannot be null or empty.", "method");

            _handlers.Remove(method);
        }

        public void OffAll()
        {
            _handlers.Clear();
        }

        public void Subscribe([NotNull] INotificationsHandler handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");

            _notificationSubscriptions.Add(handler);
        }

        public void Unsubscribe([NotNull] INotificationsHandler handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
			
            // List.Remove drops only the first matching entry, so a handler that was subscribed
            // twice stays subscribed once.
            _notificationSubscriptions.Remove(handler);
        }
		
		public void UnsubscribeAll()
        {
            _notificationSubscriptions.Clear();
        }
    }
}
