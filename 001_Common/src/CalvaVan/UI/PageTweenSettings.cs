using System;
using DG.Tweening;
using UnityEngine;

namespace CalvaVan.UI
{
	/// <summary>
	/// How a page comes in or goes out: it slides vertically from (or to) an offset of its place and
	/// fades, over a duration. A duration of 0 shows or hides the page at once.
	/// </summary>
	[Serializable]
	public class PageTweenSettings
	{
		[SerializeField] private float _duration = 0.3f;
		[SerializeField] private Ease _ease = Ease.OutQuad;
		[SerializeField] private float _offsetY;
		[SerializeField] private bool _fade = true;

		public float Duration
		{
			get { return _duration; }
		}

		public Ease Ease
		{
			get { return _ease; }
		}

		public float OffsetY
		{
			get { return _offsetY; }
		}

		public bool Fade
		{
			get { return _fade; }
		}
	}
}
