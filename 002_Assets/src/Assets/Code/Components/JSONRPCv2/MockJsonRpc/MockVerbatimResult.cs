/*
 * Mock result holding a fixed set of name-to-params pairs. BuildResponces turns each pair into a
 * JsonRpcRequest whose method is the name and whose parameters are the stored value, with no id
 * assigned. Adding the same name twice throws, since entries are kept in a Dictionary.
 */
using System.Collections.Generic;
using NorleTia;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockVerbatimResult : MockResult
    {
        public MockVerbatimResult()
        {
            
        }

        public MockVerbatimResult(string name, ObjectOrArray responce)
        {
            AddResponce(name, responce);
        }

        public void AddResponce(string name, ObjectOrArray responce)
        {
            _responce.Add(name, responce);
        }

        readonly Dictionary<string, ObjectOrArray> _responce = new Dictionary<string, ObjectOrArray>();

        public override IEnumerable<JsonRpcRequest> BuildResponces()
        {
            foreach (var record in _responce)
            {
                yield return new JsonRpcRequest
                             {
                                 method = record.Key,
                                 parameters = record.Value,
                             };
            }

        }
    }
}
