// Stand-in for DOTween's TweenSettingsExtensions (DOTween not available here): the settings the game gives a tween
// (ease, delay, id, OnComplete), chained, each returning the tween. A killed tween ignores them.
using System;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (!EaseCurves.IsKnown(ease)) throw new ArgumentOutOfRangeException(nameof(ease), ease, "This DOTween stand-in has no such ease");
			if (t.active) t.ease = ease;
			return t;
		}

		/// <summary>Waits <paramref name="delay"/> seconds of play before starting; no effect once the tween has started.</summary>
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t.active && !t.started) t.delay = delay;
			return t;
		}

		/// <summary>An id that DOTween.Kill finds the tween by.</summary>
		public static T SetId<T>(this T t, object id) where T : Tween
		{
			if (t.active) t.id = id;
			return t;
		}

		/// <summary>Called once when the tween reaches its end (or is completed); replaces an earlier one.</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t.active) t.onComplete = action;
			return t;
		}
	}
}
