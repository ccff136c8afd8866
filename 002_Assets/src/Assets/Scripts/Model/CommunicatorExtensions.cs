/*
 * Coroutine helpers that send messages over an ICommunicator once it is connected and, in some
 * overloads, once the user exists. Each SendMessage returns an IEnumerator that yields null on
 * each step while it waits, so the caller must drive it, for example as a coroutine. Before
 * sending, CheckCommunicatorForErrors inspects the communicator's error handler. If errors are
 * pending, it logs them and restarts the game instead of sending. The responder overloads also
 * listen for a named notification and wait up to a timeout for a reply. They report the reply, the
 * accumulated error text or the TIMEOUT string through callbacks.
 */
using System;
using System.Collections;
using System.Diagnostics;
using NorleTia;
using JetBrains.Annotations;
using Main;
using Networking;

namespace Model
{
    public static class CommunicatorExtensions
    {
        /// <summary>
        /// Text passed to errorCallback when neither a reply nor an error arrives before
        /// secondsTimeout.
        /// </summary>
        public const string TIMEOUT = "Timeout";

        [NotNull]
        public static IEnumerator SendMessage([NotNull] this ICommunicator communicator, [NotNull] IUserInfo userInfo, [NotNull] string message, [NotNull] string responder, [CanBeNull] object parameters, [CanBeNull] Action<ObjectOrArray> resultCallback, [CanBeNull] Action<string> errorCallback = null, double secondsTimeout = 15)
        {
            // Waits for the user with no time limit; secondsTimeout only applies later, to the
            // wait for the reply inside the delegated overload.
            while (!userInfo.isUserCreated)
                yield return null;

            var enumerator = communicator.SendMessage(message, responder, parameters, resultCallback, errorCallback,
                                                      secondsTimeout);
            // Forwards each value the inner enumerator yields, so the outer coroutine runs it step
            // by step without starting a second one.
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }

        /// <summary>
        /// Returns true when no errors are pending; otherwise logs them with the request name,
        /// restarts the game with the communicator's instance id in the message, and returns false
        /// so the caller stops before sending.
        /// </summary>
        private static bool CheckCommunicatorForErrors([NotNull] ICommunicator communicator, [NotNull] string request)
        {
            var errors = communicator.errorHandler;
            if (!errors.hasErrors) return true;

            Log.Warning("Not handled errors while {0}:\n{1}", request, errors);

            Game.RestartWithError("Errors not handled #" + communicator.instanceId);
            return false;
        }

        [NotNull]
        public static IEnumerator SendMessage([NotNull] this ICommunicator communicator, [NotNull] IUserInfo userInfo, [NotNull] string message, [CanBeNull] object parameters = null, double secondsTimeout = 15)
        {
            var sw = Stopwatch.StartNew();
            // Both conditions must hold to stop early; after secondsTimeout the loop ends anyway,
            // and the send below still goes ahead if no errors are pending.
            while ((!communicator.isConnected || !userInfo.isUserCreated) && sw.Elapsed.TotalSeconds < secondsTimeout)
                yield return null;

            if (!CheckCommunicatorForErrors(communicator, message)) yield break;

            communicator.Send(message, parameters);
        }

        [NotNull]
        public static IEnumerator SendMessage([NotNull] this ICommunicator communicator, [NotNull] string message, [CanBeNull] object parameters = null, double secondsTimeout = 15)
        {
            var sw = Stopwatch.StartNew();
            while (!communicator.isConnected && sw.Elapsed.TotalSeconds < secondsTimeout)
                yield return null;

            if (!CheckCommunicatorForErrors(communicator, message)) yield break;

            communicator.Send(message, parameters);
        }

        [NotNull]
        public static IEnumerator SendMessage([NotNull] this ICommunicator communicator, [NotNull] string message, [NotNull] string responder, [CanBeNull] object parameters, [CanBeNull] Action<ObjectOrArray> resultCallback, [CanBeNull] Action<string> errorCallback = null, double secondsTimeout = 15)
        {
            // Checks errors before waiting, unlike the other overloads, and the wait for a
            // connection that follows has no time limit.
            if (!CheckCommunicatorForErrors(communicator, message)) yield break;

            while (!communicator.isConnected)
                yield return null;

            var notifications = new JsonRpcNotificationsHandler();
            ObjectOrArray result = null;
            // Only a non-null payload ends the wait below, so a reply that arrives as null counts
            // as no reply.
            Action<ObjectOrArray> onResult = obj =>
            {
                result = obj;
            };
            notifications.On(responder, onResult);

            // Subscribing before Send means a reply that arrives straight away is not missed.
            communicator.Subscribe(notifications);
            communicator.Send(message, parameters);

            // The timer starts after Send, so secondsTimeout covers only the wait for the reply,
            // e.g. 15 seconds from sending, not the connection wait.
            var sw = Stopwatch.StartNew();
            while (result == null && sw.Elapsed.TotalSeconds < secondsTimeout)
                yield return null;

            // Unsubscribed before any callback runs, so later notifications for the responder are
            // not captured.
            communicator.Unsubscribe(notifications);

            if (result != null)
            {
                resultCallback.Fire(result);
                yield break;
            }

            // With no reply, pending error text takes precedence over the timeout report.
            var errors = communicator.errorHandler;
            if (errors.hasErrors)
            {
                errorCallback.Fire(errors.ToString());
                yield break;
            }

            if (sw.Elapsed.TotalSeconds >= secondsTimeout)
            {
                errorCallback.Fire(TIMEOUT);
            }
        }
    }
}
