// Stand-in for BestHTTP's Extensions and ExceptionHelper (BestHTTP not available here): the members the game calls.
using System;

namespace BestHTTP.Extensions
{
	public static class Extensions
	{
		/// <summary>The string read as an int (as int.Parse reads it), or <paramref name="defaultValue"/> when it is null or not a number.</summary>
		public static int ToInt32(this string str, int defaultValue = default(int))
		{
			if (str == null) return defaultValue;
			int value;
			return int.TryParse(str, out value) ? value : defaultValue;
		}
	}

	public static class ExceptionHelper
	{
		/// <summary>The error of a connection the server ended without closing it (BestHTTP's message, which callers compare).</summary>
		public static Exception ServerClosedTCPStream()
		{
			return new Exception("TCP Stream closed unexpectedly by the remote server");
		}
	}
}
