/*
 * Treats only DOTween's warning about a swallowed tween callback error as important.
 */
using System;

namespace NorleTia.ErrorHandling
{
	public class DefLogFilter : ILogFilter
	{
		public bool IsImportantWarning(string message, string stackTrace)
		{
			if (message.StartsWith("DOTWEEN :: An error inside a tween callback was silently taken care of"))
			{
				return true;
			}

			return false;
		}
	}
}
