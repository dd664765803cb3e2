using DG.Tweening;
using UnityEngine;

namespace CalvaVan.UI
{
	/// <summary>
	/// One page of a PageGroup. It is active only while shown, so the views on it start and stop with
	/// it; it stops taking input as soon as it starts to hide.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class Page : MonoBehaviour
	{
		private CanvasGroup _canvasGroup;
		private RectTransform _rectTransform;
		private float _restY;

		/// <summary>
		/// Read on first use rather than in Awake, since a group may show or hide a page that has not woken yet.
		/// </summary>
		private void Prepare()
		{
			if (_canvasGroup != null) return;
			_canvasGroup = GetComponent<CanvasGroup>();
			_rectTransform = transform as RectTransform;
			_restY = _rectTransform != null ? _rectTransform.anchoredPosition.y : 0f;
		}

		public void Show(PageTweenSettings tween)
		{
			Prepare();
			DOTween.Kill(this);
			gameObject.SetActive(true);
			_canvasGroup.interactable = true;
			_canvasGroup.blocksRaycasts = true;
			if (tween == null || tween.Duration <= 0f)
			{
				Place(_restY, 1f);
				return;
			}

			Place(_restY + tween.OffsetY, tween.Fade ? 0f : 1f);
			Animate(_restY, 1f, tween);
		}

		public void Hide(PageTweenSettings tween)
		{
			Prepare();
			DOTween.Kill(this);
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;
			if (tween == null || tween.Duration <= 0f || !gameObject.activeInHierarchy)
			{
				gameObject.SetActive(false);
				return;
			}

			Animate(_restY + tween.OffsetY, tween.Fade ? 0f : 1f, tween)
				.OnComplete(() => gameObject.SetActive(false));
		}

		private void Place(float y, float alpha)
		{
			_canvasGroup.alpha = alpha;
			if (_rectTransform != null)
			{
				_rectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, y);
			}
		}

		private DG.Tweening.Sequence Animate(float y, float alpha, PageTweenSettings tween)
		{
			var sequence = DOTween.Sequence().SetId(this);
			sequence.Join(_canvasGroup.DOFade(alpha, tween.Duration).SetEase(tween.Ease));
			if (_rectTransform != null)
			{
				sequence.Join(_rectTransform.DOAnchorPosY(y, tween.Duration).SetEase(tween.Ease));
			}
			return sequence;
		}
	}
}
