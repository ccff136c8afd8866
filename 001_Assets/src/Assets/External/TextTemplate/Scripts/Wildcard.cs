/*
 * Matches text against a pattern in which '*' stands for any run of characters and '?' for exactly
 * one character, using an anchored regex built once per instance.
 */
using System;
using System.Text.RegularExpressions;

namespace NorleTia.Text
{
	public class Wildcard
	{
		Regex mRegex;

		public Wildcard(string pattern)
		{
			mRegex = new Regex(WildcardToRegex(pattern));
		}

		public static string WildcardToRegex(string pattern)
		{
			// Escaping first makes every character literal, then the escaped \* and \? are swapped
			// back in, so "a*.txt" becomes ^a.*\.txt$.
			return "^" + Regex.Escape(pattern).
			            Replace(@"\*", ".*").
			            Replace(@"\?",".") + "$";
		}

		public bool Match(string text)
		{
			return mRegex.IsMatch(text);
		}

		public static Func<string, bool> IsMatch(string pattern)
		{
			return new Wildcard(pattern).Match;
		}
	}
}
