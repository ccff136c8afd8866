// Stand-in for BestHTTP's HTTPRequest, HTTPResponse and HTTPRequestStates (BestHTTP not available here): only what a
// WebSocket's InternalRequest shows of its upgrade request: its state and, once the server answered, the status line.
namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		Initial,
		Queued,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut
	}

	public sealed class HTTPRequest
	{
		internal HTTPRequest()
		{
		}

		public HTTPRequestStates State { get; internal set; }

		/// <summary>The server's answer; null until it has answered.</summary>
		public HTTPResponse Response { get; internal set; }
	}

	public sealed class HTTPResponse
	{
		internal HTTPResponse(int statusCode, string message)
		{
			StatusCode = statusCode;
			Message = message;
		}

		public int StatusCode { get; private set; }

		/// <summary>The reason phrase of the status line, e.g. "Not Found".</summary>
		public string Message { get; private set; }
	}
}
