/*
 * A hook that gets a raw text message and the transport it came on.
 */
namespace Networking
{
    public interface IMessageSniffer
    {
        bool OnTransportReceiveMessage(JsonRpcWebSocketTransport transport, string message);
    }
}
