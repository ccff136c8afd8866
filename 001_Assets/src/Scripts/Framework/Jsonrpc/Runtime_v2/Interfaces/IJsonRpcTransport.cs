/*
 * Message channel under JSON-RPC: it posts outgoing strings, raises events for incoming messages
 * and for errors, and reports connection state.
 */
using UnityEngine;
using System;

namespace jsonrpc.v2
{
    public interface IJsonRpcTransport
    {
        void PostMessage(string message);

        event Action<string> OnMessage;
        event Action<string> OnErrorWithText;
        event Action<Exception> OnErrorWithException;

        bool isConnected { get; }
    }
}
