/*
 * Keeps the last 100 log strings in a static queue, dropping the oldest when full and ignoring
 * null. It joins the entries into one string with a newline after each, oldest first, or newest
 * first when reverse is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace NorleTia
{
	public class LogBuffer
	{
		private const int MAX_STRINGS = 100;
		private static readonly Queue<string> StringsLog = new Queue<string>(MAX_STRINGS);

		public static void AddStringLog(string log)
		{
			if (log == null) return;
			if (StringsLog.Count == MAX_STRINGS)
			{
				StringsLog.Dequeue();
			}
			StringsLog.Enqueue(log);
		}

		public static StringBuilder BuildStrings(bool reverse = false)
		{
			var logs = GetLogs(reverse);
			var newLine = Environment.NewLine;
			var newLineLength = newLine.Length;
			// Sizes the builder exactly: entries of length 5 and 3 with a one-character newline
			// need 10 characters.
			var capacity = logs.Sum(x => x.Length + newLineLength);
			var sb = new StringBuilder(capacity);
			logs.ForEach(x =>
			{
				sb.Append(x);
				sb.Append(newLine);
			});
			return sb;
		}

		public static string GetLog(bool reverse = false)
		{
			StringBuilder builder = BuildStrings(reverse);
			return builder.ToString();
		}

		private static IEnumerable<string> GetLogs(bool reverse = false)
		{
			return reverse ? StringsLog.Reverse() : StringsLog;
		}
	}
}
