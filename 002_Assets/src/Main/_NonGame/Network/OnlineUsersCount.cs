/*
 * Polls the server for the number of online users over a JSON-RPC communicator. StartTracking
 * routes the "client.system.countOnline" notification to OnOnlineResult and sends the first
 * "system.countOnline" request. Each reply stores the count and schedules the next request three
 * seconds later. StopTracking unsubscribes the handler and stops every coroutine on this
 * behaviour, which ends the loop.
 */
using System;
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using UnityEngine;

namespace Networking
{
    [Obsolete]
    public class OnlineUsersCount : SingletonBehaviour<OnlineUsersCount>
    {
        private readonly JsonRpcNotificationsHandler _notificationsHandler = new JsonRpcNotificationsHandler();

        public int usersOnline { get; set; }

        private static IEnumerator PendCountOnlineMessage(Model.ICommunicator communicator, float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return Main.Game.WaitForInitialization();
            communicator.Send("system.countOnline", null);
        }

        public void StartTracking([NotNull] Model.ICommunicator communicator)
        {
            if (communicator == null) throw new ArgumentNullException("communicator");

            communicator.Subscribe(_notificationsHandler);

            // Handlers are cleared first so that StartTracking can be called again without On
            // throwing on the already registered method key.
            _notificationsHandler.OffAll();
            // The lambda captures this communicator, so every follow-up request goes out through
            // the communicator that started tracking.
            _notificationsHandler.On("client.system.countOnline", x => OnOnlineResult(x, communicator));
            StartCoroutine(PendCountOnlineMessage(communicator, 0));
        }

        private void OnOnlineResult(NorleTia.IObject result, Model.ICommunicator communicator)
        {
            usersOnline = result.GetInt("count");
            StartCoroutine(PendCountOnlineMessage(communicator, 3));
        }

        public void StopTracking([NotNull] Model.ICommunicator communicator)
        {
            if (communicator == null) throw new ArgumentNullException("communicator");

            communicator.Unsubscribe(_notificationsHandler);
            StopAllCoroutines();
        }
    }
}
