/*
 * Calls a JSON-RPC method with a result callback, or sends a notification that has no callback.
 */
using System;
using NorleTia;

namespace jsonrpc.v2
{
    public interface IJsonRpc
    {
        void Call(string methodName, object parameters, Action<IObject> onResult);

        void Notify(string methodName, object parameters);
    }
}
