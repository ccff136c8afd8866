/*
 * Combines several conditions into one, requiring either all of them or any of them to pass,
 * depending on checkMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using jsonrpc.v2.packet;

namespace MockJsonRpc
{
    public class MockConditions : MockCondition
    {
        public enum CheckMode
        {
            All,
            Any,
        }

        readonly List<MockCondition> _conditions;

        public MockConditions(params MockCondition[] conditions)
        {
            _conditions = new List<MockCondition>(conditions);

        }

        /// <summary>
        /// Defaults to All, the enum's first member.
        /// </summary>
        public CheckMode checkMode { get; set; }

        public void Add([NotNull] MockCondition condition)
        {
            if (condition == null)
                throw new ArgumentNullException("condition");
            
            _conditions.Add(condition);
        }

        public override bool Check(JsonRpcRequest request)
        {
            switch (checkMode)
            {
                case CheckMode.All:
                    // With no conditions, All returns true and Any returns false, so an empty
                    // default set accepts every request.
                    return _conditions.All(x => x.Check(request));
                case CheckMode.Any:
                    return _conditions.Any(x => x.Check(request));
            }

            // Reached only by a checkMode value cast outside the two members.
            throw new NotSupportedException();
        }
    }
}
