/*
 * Can wrap a JSON-RPC transport in a MockTransport for editor debug sessions. The mock is used
 * only when Build yields a config and the app runs in the editor as a debug build. Since Build
 * returns null, MakeWarpper returns the given transport unchanged.
 */
using JetBrains.Annotations;
using MockJsonRpc;
using UnityEngine;
using jsonrpc.v2;

namespace Model.Impl
{
    public class MockRequestConfigBuilder
    {
        public static IJsonRpcTransport MakeWarpper([NotNull] IJsonRpcTransport transport, [NotNull] IJsonFormatter formatter)
        {
            if (transport == null) throw new System.ArgumentNullException("transport");
            if (formatter == null) throw new System.ArgumentNullException("formatter");

            MockRequestConfig requestConfig = Build();
            if (requestConfig != null && Application.isEditor && Debug.isDebugBuild)
            {
                return new MockTransport(requestConfig, transport, formatter);
            }

            return transport;
        }

        public static MockRequestConfig Build()
        {
            return null;
        }
    }
}
