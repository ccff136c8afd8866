// Stand-in for the AppsFlyer Unity SDK's AppsFlyer class (SDK not available here): no attribution service runs, so
// nothing is initialized and there is no AppsFlyer id; every call is recorded in AppsFlyer.calls.
using System.Collections.Generic;

public class AppsFlyer
{
	public static readonly List<string> calls = new List<string>();

	/// <summary>The device's AppsFlyer id: none, since the SDK never started.</summary>
	public static string getAppsFlyerId()
	{
		lock (calls) calls.Add("getAppsFlyerId");
		return null;
	}
}
