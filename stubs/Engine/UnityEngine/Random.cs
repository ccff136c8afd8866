// Stand-in for Unity's Random (engine not available here).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _random = new System.Random();

		public static void InitState(int seed) { _random = new System.Random(seed); }

		/// <summary>Integer range: min inclusive, max exclusive, as in Unity.</summary>
		public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

		/// <summary>Float range: both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

		public static float value { get { return (float)_random.NextDouble(); } }
	}
}
