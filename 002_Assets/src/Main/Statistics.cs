/*
 * Static stage and duration reporting calls; all three bodies are empty, so each call does
 * nothing.
 */
namespace Main
{
	public static class Statistics
	{
		public static void BeginStage(string stageName)
		{
		}

		public static void EndCurrentStage()
		{
		}

		public static void ReportDuration(string actionName, double seconds)
		{

		}
	}
}
