/*
 * Passes notifications straight to the wrapped handler unless it is paused. While paused, the
 * notifications are stored, and Resume replays them in arrival order before unpausing.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using jsonrpc.v2;

namespace Networking
{
    public class NotificationsHandlerWithPause<T> : INotificationsHandler where T : INotificationsHandler
    {
        private readonly List<Action> _delayedCommands = new List<Action>();

        public NotificationsHandlerWithPause(T wrapped)
        {
            this.wrapped = wrapped;
        }

        public T wrapped { get; private set; }
        public bool isPaused { get; private set; }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            // The closure captures the arguments, so a delayed replay uses the same method,
            // parameters and context objects.
            var action = new Action(() => wrapped.OnNotification(method, parameters, context));
            if (isPaused)
                _delayedCommands.Add(action);
            else
                action();

        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Resume()
        {
            _delayedCommands.ForEach(x => x());
            _delayedCommands.Clear();
            isPaused = false;
        }
    }
}
