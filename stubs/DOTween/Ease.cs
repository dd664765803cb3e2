// Stand-in for DOTween's Ease: the easing curves the game uses, from the standard formulas.
using System;

namespace DG.Tweening
{
	public enum Ease
	{
		Linear,
		OutSine,
		OutQuad,
		InOutQuad,
		InBack,
		OutBack,
		OutElastic
	}

	internal static class EaseCurve
	{
		private const float Overshoot = 1.70158f;

		/// <summary>The eased progress for a linear progress t in [0, 1]; 0 at 0 and 1 at 1.</summary>
		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutQuad:
					return 1f - (1f - t) * (1f - t);
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case Ease.InBack:
					return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack:
					float u = t - 1f;
					return 1f + u * u * ((Overshoot + 1f) * u + Overshoot);
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
				default:
					return t;
			}
		}
	}
}
