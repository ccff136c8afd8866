// Stand-in for the Facebook Unity SDK's results (SDK not available here): IResult and the result kinds the game takes.
// A result is built from its dictionary; RawResult is that dictionary as JSON, as the SDK's native side sends it.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	sealed class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult, IShareResult
	{
		FacebookResult(Dictionary<string, object> result)
		{
			ResultDictionary = result;
			RawResult = JsonSerializer.Serialize(result);
			Error = result.TryGetValue("error", out object error) ? error as string : null;
			Cancelled = result.TryGetValue("cancelled", out object cancelled) && cancelled is bool b && b;
		}

		public string Error { get; }
		public IDictionary<string, object> ResultDictionary { get; }
		public string RawResult { get; }
		public bool Cancelled { get; }

		internal static FacebookResult Failed(string error)
		{
			return new FacebookResult(new Dictionary<string, object> { { "error", error } });
		}

		internal static FacebookResult CancelledByUser()
		{
			return new FacebookResult(new Dictionary<string, object> { { "cancelled", true } });
		}

		internal static FacebookResult Of(Dictionary<string, object> result)
		{
			return new FacebookResult(result);
		}

		public override string ToString()
		{
			return string.Format("[Result: Error={0}, Cancelled={1}, RawResult={2}]", Error, Cancelled, RawResult);
		}
	}
}
