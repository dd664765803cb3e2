/*
 * Hands its RectTransform to BrowserController as soon as it is injected, so the web view is
 * placed over that area. It also wires the close button to BrowserController.Close in Start and
 * removes the listener when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Common.Browser
{
	public class BrowserMainView : MonoBehaviour
	{
		#region inspector

		[SerializeField]
		private RectTransform _browserRect;
		
		[SerializeField]
		private Button _closeButton;

		#endregion

		private BrowserController _browserController;

		#region injected

		[Inject]
		private void Construct (BrowserController browserController)
		{
			_browserController = browserController;
			browserController.SetBrowserRect (_browserRect);
		}

		#endregion

		private void Start ()
		{
			_closeButton.onClick.AddListener (_browserController.Close);
		}

		private void OnDestroy ()
		{
			_closeButton.onClick.RemoveListener (_browserController.Close);
		}
	}
}
