/*
 * Base for tests that decide whether a mocked JSON-RPC request gets canned responses.
 */
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public abstract class MockCondition
    {
        public abstract bool Check(JsonRpcRequest request);
    }
}
