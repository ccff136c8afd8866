/*
 * Joins key/value pairs into a query string with configurable separators, in the collection's
 * enumeration order. Neither keys nor values are escaped. For example, {a:1, b:"x"} gives
 * "a=1&b=x".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace NorleTia.Network
{
	public static class UriQueryBuilder
	{
		public static string BuildUriQuery<T>(this ICollection<KeyValuePair<string, T>> queryParameters,
			char keyValueSeparator = '=', char pairSeparator = '&')
		{
			if (queryParameters == null)
				throw new ArgumentNullException("queryParameters");
			if (queryParameters.Count == 0)
				return string.Empty;

			var builder = new StringBuilder();
			foreach (var parameter in queryParameters)
			{
				var key = parameter.Key;
				var val = parameter.Value;

				// Separators go between pairs only. Since each pair appends at least the key/value
				// separator, the length is nonzero after the first pair.
				if (builder.Length != 0)
				builder.Append(pairSeparator);
				builder.Append(key);
				builder.Append(keyValueSeparator);
				builder.Append(val);
			}
			return builder.ToString();
		}
	}
}
