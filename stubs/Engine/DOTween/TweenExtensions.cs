// Stand-in for DOTween's TweenExtensions (DOTween not available here): the controls the game uses on a tween
// (Play, Pause, Kill, IsPlaying, WaitForCompletion). On a killed tween they do nothing, silently, as DOTween does.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenExtensions
	{
		/// <summary>Resumes a paused tween (its delay, then its run, go on from where they were).</summary>
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.active && !t.isComplete) t.isPlaying = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			if (t.active) t.isPlaying = false;
			return t;
		}

		/// <summary>Stops the tween for good; with <paramref name="complete"/>, first jumps to its end and fires OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.active) return;
			if (complete) t.Complete();
			TweenManager.Despawn(t);
		}

		/// <summary>True while the tween is alive, not paused and not complete (its delay counts as playing).</summary>
		public static bool IsPlaying(this Tween t)
		{
			return t.active && t.isPlaying;
		}

		/// <summary>For a coroutine: waits until the tween completes or is killed. Null for a tween already killed.</summary>
		public static YieldInstruction WaitForCompletion(this Tween t)
		{
			if (!t.active) return null;
			return TweenManager.component.StartCoroutine(TweenManager.WaitForCompletion(t));
		}
	}
}
