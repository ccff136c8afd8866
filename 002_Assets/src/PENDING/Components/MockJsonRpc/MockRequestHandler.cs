/*
 * Bundles what one mocked method needs: the conditions a request must meet, the results sent back
 * in insertion order, and whether the real transport should also receive the call.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockRequestHandler
    {
        readonly List<MockResult> _verbarimResponces = new List<MockResult>();
        /// <summary>
        /// Starts empty in All mode, which accepts every request until conditions are added.
        /// </summary>
        readonly MockConditions _conditions = new MockConditions();

        public MockRequestHandler()
        {
        }

        public MockRequestHandler(params MockResult[] results)
        {
            // Results keep their given order, and MockTransport preserves that order in the reply
            // array.
            _verbarimResponces.AddRange(results);
        }

        /// <summary>
        /// Request will not be handled and passed thru mock
        /// </summary>
        public bool needPassThru { get; set; }

        [NotNull]
        public MockConditions conditions
        {
            get { return _conditions; }
        }

        public void AddCondition(MockCondition condition)
        {
            _conditions.Add(condition);
        }

        public IEnumerable<MockResult> verbarimResponces
        {
            get { return _verbarimResponces; }
        }

        public void AddVerbatimResult(MockResult result)
        {
            _verbarimResponces.Add(result);
        }
    }
}
