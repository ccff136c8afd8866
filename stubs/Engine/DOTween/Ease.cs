// Stand-in for DOTween's Ease and its ease curves (DOTween not available here): the eases the game uses, numbered as
// DOTween numbers them, each computed with its standard (Penner) formula as DOTween's EaseManager does.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear = 1,
		InQuad = 5,
		OutQuad = 6,
		InCubic = 8,
		OutCubic = 9,
		InOutCubic = 10,
		InCirc = 20,
		OutCirc = 21,
		InBack = 26,
		OutBack = 27
	}

	static class EaseCurves
	{
		/// <summary>DOTween's default overshoot for the Back eases.</summary>
		const float Overshoot = 1.70158f;

		internal static bool IsKnown(Ease ease)
		{
			return Enum.IsDefined(typeof(Ease), ease);
		}

		/// <summary>The eased ratio at <paramref name="t"/> (0..1 of the duration): 0 at the start, 1 at the end.</summary>
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return -t * (t - 2f);
				case Ease.InCubic:
					return t * t * t;
				case Ease.OutCubic:
					t -= 1f;
					return t * t * t + 1f;
				case Ease.InOutCubic:
					t *= 2f;
					if (t < 1f) return 0.5f * t * t * t;
					t -= 2f;
					return 0.5f * (t * t * t + 2f);
				case Ease.InCirc:
					return -((float)Math.Sqrt(1f - t * t) - 1f);
				case Ease.OutCirc:
					t -= 1f;
					return (float)Math.Sqrt(1f - t * t);
				case Ease.InBack:
					return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack:
					t -= 1f;
					return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				default:
					throw new ArgumentOutOfRangeException(nameof(ease), ease, "This DOTween stand-in has no such ease");
			}
		}
	}
}
