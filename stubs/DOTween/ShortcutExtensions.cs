// Stand-in for DOTween's shortcut extensions on Unity types (DOScale, DOFade, DOPunchScale, DOJump, ...): each
// makes a tween from the current value to the end value, read when the tween starts.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var from = target.localScale;
				return p => target.localScale = Vector3.LerpUnclamped(from, endValue, p);
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(Vector3.one * endValue, duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float from = target.localScale.y;
				return p =>
				{
					var s = target.localScale;
					target.localScale = new Vector3(s.x, from + (endValue - from) * p, s.z);
				};
			});
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float from = target.alpha;
				return p => target.alpha = from + (endValue - from) * p;
			});
		}

		/// <summary>Fades the alpha of an Image, Text or other graphic.</summary>
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float from = target.color.a;
				return p =>
				{
					var c = target.color;
					target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * p);
				};
			});
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var from = target.sizeDelta;
				return p => target.sizeDelta = Vector2.LerpUnclamped(from, endValue, p);
			});
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float from = target.anchoredPosition.y;
				return p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, from + (endValue - from) * p);
			});
		}

		/// <summary>Shakes the scale towards punch and back, the swings dying out, ending at the start scale.</summary>
		/// <param name="vibrato">Number of swings.</param>
		/// <param name="elasticity">How far (0 to 1) the swings back go past the start scale.</param>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return new Tweener(target, duration, () =>
			{
				var from = target.localScale;
				return p => target.localScale = from + punch * Punch(p, vibrato, elasticity);
			});
		}

		/// <summary>Shakes the local position towards punch and back, ending at the start position.</summary>
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return new Tweener(target, duration, () =>
			{
				var from = target.localPosition;
				return p => target.localPosition = from + punch * Punch(p, vibrato, elasticity);
			});
		}

		/// <summary>Moves the world position to endValue in numJumps parabolic hops of height jumpPower.</summary>
		public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			int jumps = Math.Max(1, numJumps);
			var move = new Tweener(target, duration, () =>
			{
				var from = target.position;
				return p =>
				{
					float hop = p * jumps % 1f;
					target.position = Vector3.LerpUnclamped(from, endValue, p) + Vector3.up * (jumpPower * 4f * hop * (1f - hop));
				};
			}).SetEase(Ease.Linear);
			var jump = DOTween.Sequence().Append(move);
			jump.target = target;
			return jump;
		}

		/// <summary>A damped swing: 0 at the start and the end, first towards +1; the swings back are scaled by elasticity.</summary>
		private static float Punch(float p, int vibrato, float elasticity)
		{
			float swing = (float)Math.Sin(p * Math.PI * Math.Max(1, vibrato));
			if (swing < 0f) swing *= Mathf.Clamp01(elasticity);
			return swing * (1f - p);
		}
	}
}
