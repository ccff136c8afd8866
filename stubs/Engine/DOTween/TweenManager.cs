// Stand-in for DOTween's TweenManager and DOTweenComponent (DOTween not available here): the live tweens, and the
// hidden "[DOTween]" object (made on first use, kept across scene loads) whose Update steps them by Time.deltaTime.
// When the engine is reset that object is destroyed and the tweens it ran are dropped with it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	static class TweenManager
	{
		static readonly List<Tween> s_tweens = new List<Tween>();
		static DOTweenComponent s_component;

		/// <summary>The driver, made on first use (and again after the engine's Reset destroyed it).</summary>
		internal static DOTweenComponent component
		{
			get
			{
				EnsureDriver();
				return s_component;
			}
		}

		static void EnsureDriver()
		{
			if (s_component) return;
			var go = new GameObject("[DOTween]");
			Object.DontDestroyOnLoad(go);
			s_component = go.AddComponent<DOTweenComponent>();
		}

		internal static void Add(Tween t)
		{
			EnsureDriver();
			s_tweens.Add(t);
		}

		internal static void Despawn(Tween t)
		{
			t.active = false;
			t.isPlaying = false;
			s_tweens.Remove(t);
		}

		/// <summary>Steps every playing tween made before this frame.</summary>
		internal static void Update(float deltaTime)
		{
			int frame = Time.frameCount;
			foreach (Tween t in s_tweens.ToArray())
				if (t.active && t.creationFrame != frame) t.Update(deltaTime);
		}

		/// <summary>Kills the tweens whose id or target is <paramref name="targetOrId"/>, completing them first if asked; returns how many.</summary>
		internal static int Kill(object targetOrId, bool complete)
		{
			if (targetOrId == null) return 0;
			int killed = 0;
			foreach (Tween t in s_tweens.ToArray())
			{
				if (!t.active || !(Matches(t.id, targetOrId) || Matches(t.target, targetOrId))) continue;
				if (complete) t.Complete();
				Despawn(t);
				killed++;
			}
			return killed;
		}

		/// <summary>Unity objects match only themselves (a destroyed one equals every other destroyed one by Unity's ==).</summary>
		static bool Matches(object a, object b)
		{
			if (a == null) return false;
			if (a is Object || b is Object) return ReferenceEquals(a, b);
			return a.Equals(b);
		}

		internal static void Dropped(DOTweenComponent c)
		{
			if (!ReferenceEquals(c, s_component)) return;
			foreach (Tween t in s_tweens.ToArray()) Despawn(t);
			s_component = null;
		}

		internal static IEnumerator WaitForCompletion(Tween t)
		{
			while (t.active && !t.isComplete) yield return null;
		}
	}

	sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update(Time.deltaTime);
		}

		void OnDestroy()
		{
			TweenManager.Dropped(this);
		}
	}
}
