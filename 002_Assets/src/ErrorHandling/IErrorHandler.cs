/*
 * Callbacks for three failures: an exception, a closed connection, a JSON-RPC error reply.
 */
namespace ErrorHandling
{
    using System;

    using jsonrpc.v2.packet;

    public interface IErrorHandler
    {
        void OnException(Exception e);

        void OnConnectionClosed();

        void OnServerSendError(JsonRpcResponce.JsonRpcResponceError error);
    }
}
