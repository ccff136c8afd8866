/*
 * Splits a query string like "a=1&b=2" into a key-to-value dictionary without URL decoding; null
 * or empty input gives an empty dictionary.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.WebGL
{
	public class WebGLUtils
	{
		public static Dictionary<string, string> ParseUrlParams(string urlParams)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			
			if (string.IsNullOrEmpty(urlParams))
			{
				return result;
			}
			
			string[] keyValues = urlParams.Split('&');
			string[] keyValue;
			string key;
			foreach (string keyValueString in keyValues)
			{
				keyValue = keyValueString.Split('=');
				// Pieces without exactly one '=', such as "flag" or "a=b=c", are skipped; a
				// repeated key keeps its last value.
				if (keyValue.Length == 2)
				{
					key = keyValue[0];
					result[key] = keyValue[1];
				}
			}

			return result;
		}
	}
}
