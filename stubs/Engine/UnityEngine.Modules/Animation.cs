// Stand-in for Unity's legacy Animation (engine not available here). There are no animation clips here, so, as an
// Animation component without a clip does in Unity, Play finds no default clip, returns false, and nothing plays.
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		public bool isPlaying { get { return false; } }

		public bool Play() { return false; }
	}
}
