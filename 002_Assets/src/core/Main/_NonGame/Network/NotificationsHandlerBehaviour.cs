/*
 * Defers notifications. OnNotification only queues a call to the wrapped handler, and ExecuteOne
 * or ExecuteAll later runs the queued calls in arrival order on the calling thread.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;
using jsonrpc.v2;

namespace Networking
{
    public class NotificationsHandlerBehaviour : INotificationsHandler
    {
        private readonly INotificationsHandler _notificationsHandler;
        private readonly Queue<Action> _actions = new Queue<Action>();

        public NotificationsHandlerBehaviour([NotNull] INotificationsHandler notificationsHandler)
        {
            if (notificationsHandler == null) throw new ArgumentNullException("notificationsHandler");
            _notificationsHandler = notificationsHandler;
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            var action = new Action(() => _notificationsHandler.OnNotification(method, parameters, context));
            _actions.Enqueue(action);
        }

        public bool ExecuteOne()
        {
            if (_actions.Count == 0) return false;
            var action = _actions.Dequeue();
            // The call is dequeued before it runs, so if the wrapped handler throws, only that
            // notification is lost and later ones stay queued.
            action();
            return true;
        }

        public void ExecuteAll()
        {
            // The loop also runs notifications queued during the drain, and stops only when the
            // queue is empty.
            while (ExecuteOne())
            {
            }
        }
    }
}
