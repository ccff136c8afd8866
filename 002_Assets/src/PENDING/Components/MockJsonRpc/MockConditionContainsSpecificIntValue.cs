/*
 * Matches requests whose object params hold parameterName equal to value. Array params never
 * match, and the fallback of 0 lets a value of 0 match a missing parameter.
 */
using NorleTia.JSON;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockConditionContainsSpecificIntValue : MockCondition
    {
        public string parameterName { get; set; }
        public long value { get; set; }

        public override bool Check(JsonRpcRequest request)
        {
            if (request.parameters.valueAsObject == null)
                return false;

            var json = request.parameters.valueAsObject;
            return json.GetInt64(parameterName, 0) == value;
        }
    }
}
