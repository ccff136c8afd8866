// Stand-in for DOTween's ShortcutExtensions (DOTween not available here): the Transform tweens the game makes
// (scale, world and local position, local x) with the Transform as their target, and DOKill on a component.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.position, x => target.position = x, endValue, duration, Vector3.LerpUnclamped);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.LerpUnclamped);
		}

		/// <summary>Moves the local x only: y and z stay as they are at each step.</summary>
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.localPosition.x, x =>
			{
				Vector3 p = target.localPosition;
				p.x = x;
				target.localPosition = p;
			}, endValue, duration, Mathf.LerpUnclamped);
		}

		/// <summary>Kills the tweens whose target or id is <paramref name="target"/> (completing them first if asked); returns how many.</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
