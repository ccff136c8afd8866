using jsonrpc.v2.packet;
using NorleTia;

namespace jsonrpc.v2
{
    public interface INotificationsHandler
    {
        /// <summary> Может выбросить исключения </summary>
        void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context);
    }
}
