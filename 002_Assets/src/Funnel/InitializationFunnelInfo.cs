/*
 * Holds the start, step and finish endpoint addresses for funnel requests.
 */
using System;

namespace Funnel
{
	public class InitializationFunnelApi
	{
        public Uri startApiUri { get; set; }

        public Uri stepApiUri { get; set; }

        public Uri finishApiUri { get; set; }
	}
}
