/*
 * Sends named messages with optional data, exposes the user, connection state and JSON-RPC error
 * handler, and subscribes or unsubscribes notification handlers.
 */
using jsonrpc.v2;

namespace Model
{
    public interface ICommunicator
    {
        ///<summary> Id of instance for logging purpose </summary>
        int instanceId { get; }

        IUserInfo userInfo { get; }

        bool isConnected { get; }

        IJsonRpcErrorHandler errorHandler { get; }

        void Send(string methodName, object data = null);

        void Subscribe(INotificationsHandler handler);

        void Unsubscribe(INotificationsHandler handler);
    }
}
