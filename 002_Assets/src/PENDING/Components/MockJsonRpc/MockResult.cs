/*
 * Base for canned replies; BuildResponces yields the messages MockTransport sends back.
 */
using System.Collections.Generic;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public abstract class MockResult
    {
        public abstract IEnumerable<JsonRpcRequest> BuildResponces();
    }
}
