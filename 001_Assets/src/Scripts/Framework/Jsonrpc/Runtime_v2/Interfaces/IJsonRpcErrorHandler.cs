/*
 * Receives each kind of JSON-RPC failure: exceptions, text errors, malformed messages, error
 * notifications, request errors, and responses with no matching responder; hasErrors exposes an
 * error flag.
 */
using NorleTia;
using jsonrpc.v2.packet;
using System;

namespace jsonrpc.v2
{
    public interface IJsonRpcErrorHandler
    {
        void OnException(Exception obj);

        void OnErrorWithText(string obj);

        void OnWrongMessage(IObject jsonObject);

        void OnErrorNotification(JsonRpcResponce responce);

        void OnRequestError(JsonRpcResponce responce);

        void OnResponderNotFound(JsonRpcResponce responce);

        bool hasErrors { get; }
    }
}
