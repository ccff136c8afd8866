// Stand-in for DOTween's Tween and Tweener (DOTween not available here): a tween plays on creation and is stepped by
// the engine loop (each frame after the one it was made in, by Time.deltaTime). It waits out its delay, then reads
// its start value and moves the value to its end over its duration through its ease; at the end it sets the end
// value, fires OnComplete and is killed. A tween whose target is a destroyed Unity object is killed silently;
// a setter, getter or callback that throws is reported as DOTween reports it ("DOTWEEN :: ..." warning).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object id;
		internal readonly object target;
		internal readonly float duration;
		internal readonly int creationFrame;
		internal Ease ease = Ease.OutQuad;
		internal float delay;
		internal TweenCallback onComplete;

		/// <summary>False once killed: the tween is then invalid and nothing it is asked does anything.</summary>
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool started;
		float _elapsedDelay;
		bool _delayComplete;
		float _position;

		internal Tween(object target, float duration)
		{
			this.target = target;
			this.duration = duration < 0f ? 0f : duration;
			creationFrame = Time.frameCount;
		}

		/// <summary>Reads the start value.</summary>
		internal abstract void Startup();

		/// <summary>Sets the value at <paramref name="easedRatio"/> of the way; at the end, the end value exactly.</summary>
		internal abstract void Apply(float easedRatio, bool atEnd);

		internal bool isTargetDestroyed
		{
			get { return target is UnityEngine.Object o && !o; }
		}

		/// <summary>Advances a playing tween by <paramref name="deltaTime"/> seconds.</summary>
		internal void Update(float deltaTime)
		{
			if (!active || !isPlaying || isComplete) return;
			if (isTargetDestroyed)
			{
				TweenManager.Despawn(this);
				return;
			}
			if (!_delayComplete)
			{
				_elapsedDelay += deltaTime;
				if (_elapsedDelay < delay) return;
				deltaTime = _elapsedDelay - delay;
				_delayComplete = true;
			}
			if (!StartOnce()) return;
			_position += deltaTime;
			if (_position >= duration) Finish();
			else SafeApply(EaseCurves.Evaluate(ease, _position / duration), false);
		}

		/// <summary>Jumps to the end (reading the start value first if the tween had not started) and fires OnComplete.</summary>
		internal void Complete()
		{
			if (!active || isComplete) return;
			if (isTargetDestroyed)
			{
				TweenManager.Despawn(this);
				return;
			}
			_delayComplete = true;
			if (StartOnce()) Finish();
		}

		bool StartOnce()
		{
			if (started) return true;
			started = true;
			try
			{
				Startup();
				return true;
			}
			catch (Exception e)
			{
				ReportError(e);
				TweenManager.Despawn(this);
				return false;
			}
		}

		void Finish()
		{
			_position = duration;
			isComplete = true;
			isPlaying = false;
			if (!SafeApply(1f, true)) return;
			if (onComplete != null)
			{
				try
				{
					onComplete();
				}
				catch (Exception e)
				{
					ReportError(e);
				}
			}
			TweenManager.Despawn(this);
		}

		bool SafeApply(float easedRatio, bool atEnd)
		{
			try
			{
				Apply(easedRatio, atEnd);
				return true;
			}
			catch (Exception e)
			{
				ReportError(e);
				TweenManager.Despawn(this);
				return false;
			}
		}

		/// <summary>As DOTween in safe mode: the error does not escape; a warning that the game's log filter knows says it.</summary>
		internal static void ReportError(Exception e)
		{
			Debug.LogWarning("DOTWEEN :: An error inside a tween callback was silently taken care of > " + e + "\n\n");
		}
	}

	public abstract class Tweener : Tween
	{
		internal Tweener(object target, float duration) : base(target, duration) { }
	}

	/// <summary>A tween of one value of type <typeparamref name="T"/>, read through a getter (or given) and written through a setter.</summary>
	sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> _getter;
		readonly DOSetter<T> _setter;
		readonly Func<T, T, float, T> _lerp;
		readonly T _endValue;
		T _startValue;

		/// <summary>Reads its start value through <paramref name="getter"/> when it starts.</summary>
		internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
			: base(target, duration)
		{
			_getter = getter ?? throw new ArgumentNullException(nameof(getter));
			_setter = setter ?? throw new ArgumentNullException(nameof(setter));
			_endValue = endValue;
			_lerp = lerp;
			TweenManager.Add(this);
		}

		/// <summary>Starts from <paramref name="startValue"/> (DOTween's "virtual" tween: no getter).</summary>
		internal TweenerCore(DOSetter<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp)
			: base(null, duration)
		{
			_setter = setter ?? throw new ArgumentNullException(nameof(setter));
			_startValue = startValue;
			_endValue = endValue;
			_lerp = lerp;
			TweenManager.Add(this);
		}

		internal override void Startup()
		{
			if (_getter != null) _startValue = _getter();
		}

		internal override void Apply(float easedRatio, bool atEnd)
		{
			_setter(atEnd ? _endValue : _lerp(_startValue, _endValue, easedRatio));
		}
	}
}
