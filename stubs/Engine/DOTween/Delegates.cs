// Stand-in for DOTween's delegates (DOTween not available here): TweenCallback, and the getter and setter
// a generic tween reads and writes its value through (DG.Tweening.Core.DOGetter / DOSetter).
namespace DG.Tweening
{
	public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
