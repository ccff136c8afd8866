/*
 * Empty class; it holds no members or behaviour.
 */
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockModifiedResult
    {
    }
}
