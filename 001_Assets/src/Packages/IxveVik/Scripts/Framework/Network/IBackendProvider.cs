/*
 * Creates a backend for a server address with a timeout value.
 */
namespace NorleTia.Network
{
    public interface IBackendProvider
    {
        IBackend Create(string address, int timeout);
    }
}
