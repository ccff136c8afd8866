/*
 * Sends a JSON-RPC "system.ping" over a websocket transport and works out a connection state from
 * how quickly the reply comes back. Init adds the service as a message sniffer and schedules the
 * first ping. Each ping starts timers that set Warning after 2 seconds and Error after 10 seconds.
 * A message containing the ping text cancels both timers, sets Connected and schedules the next
 * ping 3 seconds later, so pinging continues only while replies arrive. For example, with a ping
 * at t and a reply at t+5, the state becomes Warning at t+2, then Connected, and the next ping
 * goes out at t+8.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using NorleTia;
using UnityEngine;

namespace Networking
{
    public class PingService : SingletonBehaviour<PingService>, IMessageSniffer
    {
        public event Action<EConnectionState> OnConnectionStateChanged;

        private const string MESSAGE = "PING-PONG-MESSAGE";
        private const float WARNING_TIMEOUT = 2.0f;
        private const float ERROR_TIMEOUT = 10.0f;
        private const float PING_PERIOD = 3.0f;

        private bool _isPingInProgress;
        private EConnectionState _connectionState;

        public EConnectionState connectionState => _connectionState;

        /// <summary>
        /// Messages without the ping text return false here and are left alone; a pong returns true
        /// after the ping cycle is restarted.
        /// </summary>
        public bool OnTransportReceiveMessage(JsonRpcWebSocketTransport transport, string message)
        {
            if (!IsPongMessage(message))
            {
                return false;
            }

            ResetPingState();

            PendPingMessage(transport, PING_PERIOD);

            SetConnectionState(EConnectionState.Connected);

            return true;
        }

        private static string BuildMessageString()
        {
            var formatter = new jsonrpc.v2.MiniJsonFormatter();
            var jsonRpc = new jsonrpc.v2.packet.JsonRpcRequest
            {
                method = "system.ping",
                parameters = NorleTia.ObjectOrArray.GetObjectOrArray(formatter.ToJsonObject(new PingMessage(MESSAGE)))
            };
            return jsonRpc.ToString(formatter);
        }

        /// <summary>
        /// A plain substring match, so any incoming message that contains the text counts as a
        /// pong.
        /// </summary>
        private static bool IsPongMessage(string message)
        {
            return message.Contains(MESSAGE);
        }

        public void Init([NotNull] JsonRpcWebSocketTransport transport)
        {
            if (transport == null)
            {
                throw new ArgumentNullException("transport");
            }

            // Stops any ping coroutine still pending from an earlier Init, so that two ping loops
            // don't run at once.
            StopAllCoroutines();

            transport.AddSniffer(this);

            PendPingMessage(transport, PING_PERIOD);

            SetConnectionState(EConnectionState.Undefined);
        }

        /// <summary>
        /// Only detaches the sniffer. Pending timers are cancelled by Reset, not here.
        /// </summary>
        public void Unregister([NotNull] JsonRpcWebSocketTransport transport)
        {
            if (transport == null)
            {
                throw new ArgumentNullException("transport");
            }
            transport.RemoveSniffer(this);
        }

        public void Reset()
        {
            ResetPingState();
            SetConnectionState(EConnectionState.Undefined);
        }

        /// <summary>
        /// Waits the interval and then, while the transport is disconnected, sets Error and checks
        /// again each frame. Once connected, it posts one ping and starts both timeout timers; the
        /// next ping is scheduled only when a pong arrives.
        /// </summary>
        private IEnumerator PingMessageCoroutine(JsonRpcWebSocketTransport transport, float repeatPingInterval)
        {
            yield return new WaitForSeconds(repeatPingInterval);

            while (!transport.isConnected)
            {
                SetConnectionState(EConnectionState.Error);
                
                yield return null;
            }

            string stringMessage = BuildMessageString();

            // Call tracing is switched off only while the ping is posted, so pings are sent
            // untraced, and the earlier setting is then restored.
            bool previousTraceCallstraceCalls = transport.traceCalls;
            transport.traceCalls = false;
            transport.PostMessage(stringMessage);
            transport.traceCalls = previousTraceCallstraceCalls;
            
            _isPingInProgress = true;
            
            Timer.instance.AddDelayCall(WarningTimeout, WARNING_TIMEOUT);
            Timer.instance.AddDelayCall(ErrorTimeout, ERROR_TIMEOUT);
        }

        private void PendPingMessage(JsonRpcWebSocketTransport transport, float repeatPingInterval)
        {
            StartCoroutine(PingMessageCoroutine(transport, repeatPingInterval));
        }

        /// <summary>
        /// Listeners hear only about real changes; setting the current state again raises no event.
        /// </summary>
        private void SetConnectionState(EConnectionState state)
        {
            if (_connectionState == state)
            {
                return;
            }

            _connectionState = state;
            OnConnectionStateChanged.Fire(_connectionState);
        }

        private void WarningTimeout()
        {
            SetConnectionState(EConnectionState.Warning);
        }

        private void ErrorTimeout()
        {
            SetConnectionState(EConnectionState.Error);
        }
        
        /// <summary>
        /// Cancels both pending timeouts. Both a pong and Reset go through this, so neither stale
        /// Warning nor stale Error fires afterwards.
        /// </summary>
        private void ResetPingState()
        {
            _isPingInProgress = false;

            Timer.instance.Remove(ErrorTimeout);
            Timer.instance.Remove(WarningTimeout);
        }
    }
}
