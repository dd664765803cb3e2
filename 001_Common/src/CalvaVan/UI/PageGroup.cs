using UnityEngine;

namespace CalvaVan.UI
{
	/// <summary>
	/// Shows one of its child pages at a time, starting with its start page: the page shown comes in
	/// with one tween while the page it replaces goes out with another.
	/// </summary>
	public class PageGroup : MonoBehaviour
	{
		[SerializeField] private Page _startPage;
		[SerializeField] private PageTweenSettings _tweenIn;
		[SerializeField] private PageTweenSettings _tweenOut;

		private Page _currentPage;

		public Page CurrentPage
		{
			get { return _currentPage; }
		}

		private void Awake()
		{
			foreach (Transform child in transform)
			{
				var page = child.GetComponent<Page>();
				if (page != null && page != (_currentPage ?? _startPage))
				{
					child.gameObject.SetActive(false);
				}
			}
			if (_currentPage == null && _startPage != null)
			{
				_currentPage = _startPage;
				_startPage.gameObject.SetActive(true);
			}
		}

		public void SetStartPage()
		{
			SetCurrentPage(_startPage);
		}

		public void SetCurrentPage(Page page)
		{
			SetCurrentPage(page, _tweenIn, _tweenOut);
		}

		public void SetCurrentPage(Page page, PageTweenSettings tweenIn, PageTweenSettings tweenOut)
		{
			if (page == _currentPage)
			{
				return;
			}
			var previous = _currentPage;
			_currentPage = page;
			if (previous != null)
			{
				previous.Hide(tweenOut);
			}
			if (page != null)
			{
				page.Show(tweenIn);
			}
		}
	}
}
