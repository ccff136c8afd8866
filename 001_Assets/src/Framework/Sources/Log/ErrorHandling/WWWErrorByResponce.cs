/*
 * Classifies web request error strings into WWWErrorType values by matching substrings against
 * per-type trigger lists, and maps them to short user-facing texts. The table is seeded in the
 * static constructor and can be extended with RegisterTrigger.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.ErrorHandling
{
	public class WWWErrorByResponce
	{
		static Dictionary<WWWErrorType, List<string>> _errorSubTypesByErrorResponce;

		static WWWErrorByResponce()
		{
			var errorSubTypesByErrorResponce = new Dictionary<WWWErrorType, List<string>>();

			errorSubTypesByErrorResponce.Add(WWWErrorType.SQLSTATE, new List<string> {"SQLSTATE"});
			errorSubTypesByErrorResponce.Add(WWWErrorType.BadBundle, new List<string> {"Failed to decompress data for the AssetBundle"});
			errorSubTypesByErrorResponce.Add(WWWErrorType.BadInternet, new List<string> {
					"JSON parser returns null",
					"The network connection was lost",
					"java.io.EOFException",
					"java.net.SocketException",
					"Cannot resolve destination host",
					"The Internet connection appears to be off",
					"A server with the specified hostname",
					"Unknown Error http",
					"Network is unreachable",
					"No address associated with hostname",
                    "HTTP error",
                    "java.net." // should be the last one in the list, please
				}
			);

			_errorSubTypesByErrorResponce = errorSubTypesByErrorResponce;
		}

		public static void RegisterTrigger(WWWErrorType type, string trigger)
		{
			List<string> listOfTriggers;
			// A type without a list gets a new one, so categories can be added at run time.
			if (!_errorSubTypesByErrorResponce.TryGetValue(type, out listOfTriggers))
			{
				listOfTriggers = new List<string>();
				_errorSubTypesByErrorResponce.Add(type, listOfTriggers);
			}

			listOfTriggers.Add(trigger);
		}

		public static WWWErrorType GetWWWErrorType(string error)
		{
			// Null or empty input is Undefined without scanning.
			if (error.IsNullOrEmpty())
			{
				return WWWErrorType.Undefined;
			}

			// Returns the first type whose list has a trigger contained in the error, using an
			// ordinal, case-sensitive match. For example, "java.net.SocketException: reset"
			// matches BadInternet.
			foreach (var errorSubtype in _errorSubTypesByErrorResponce)
			{
				foreach (var trigger in errorSubtype.Value)
				{
					if (error.Contains(trigger))
					{
						return errorSubtype.Key;
					}
				}
			}

			return WWWErrorType.Undefined;
		}

		public static string GetWWWErrorCommonText(string error)
		{
			switch (GetWWWErrorType(error))
			{
			// Unclassified errors, Undefined included, are returned unchanged.
			default:
				return error;
			case WWWErrorType.SQLSTATE:
				return "SQLSTATE";
			case WWWErrorType.BadBundle:
				return "Failed to decompress data for the AssetBundle.";
			case WWWErrorType.BadInternet:
				return "Quality of Internet connection is poor.";
			}
		}
	}
}
