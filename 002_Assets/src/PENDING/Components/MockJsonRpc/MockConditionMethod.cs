/*
 * Matches a request when its method equals methodName exactly, using ordinal string comparison.
 */
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockConditionMethod : MockCondition
    {
        public string methodName { get; set; }

        public override bool Check(JsonRpcRequest request)
        {
            return request.method == methodName;
        }
    }
}
