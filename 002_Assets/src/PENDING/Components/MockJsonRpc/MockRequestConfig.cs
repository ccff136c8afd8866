/*
 * Maps JSON-RPC method names to the MockRequestHandler that MockTransport should use for them.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockRequestConfig
    {
        readonly Dictionary<string, MockRequestHandler> _mockRequests = new Dictionary<string, MockRequestHandler>();

        public void AddHandler([NotNull] string name, [NotNull] MockRequestHandler request)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (request == null)
                throw new ArgumentNullException("request");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Value cannot be null or empty.", "name");

            // Dictionary.Add throws ArgumentException when the same name is registered twice.
            _mockRequests.Add(name, request);
        }

        [CanBeNull]
        public MockRequestHandler GetMockRequestHandler(string methodName)
        {
            // Null, the fallback for unknown names, tells MockTransport to pass the request
            // through.
            return _mockRequests.GetValue(methodName, null);
        }
    }
}
