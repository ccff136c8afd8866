// Stand-in for DOTween's DOTween class (DOTween not available here): the float tweens made from a getter and a
// setter, or from a setter and a start value, and Kill by target or id. The tweens run on the engine loop.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>Tweens the value read through <paramref name="getter"/> (when the tween starts) to <paramref name="endValue"/>.</summary>
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(null, getter, setter, endValue, duration, Mathf.LerpUnclamped);
		}

		/// <summary>Tweens from <paramref name="startValue"/> to <paramref name="endValue"/>, handing each value to <paramref name="setter"/>.</summary>
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new TweenerCore<float>(setter, startValue, endValue, duration, Mathf.LerpUnclamped);
		}

		/// <summary>Kills the tweens whose target or id is <paramref name="targetOrId"/> (completing them first if asked); returns how many.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			return TweenManager.Kill(targetOrId, complete);
		}
	}
}
