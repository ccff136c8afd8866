// Stand-in for Unity's animator controller and animation clip assets (engine not available here): they are the art's,
// so a controller here is a blank placeholder that holds only its clips, each named after the parameter whose change
// starts it (the controller's transition), and the animation events each clip fires after their time, as messages to
// the Animator's GameObject. Nothing is animated.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}
}
