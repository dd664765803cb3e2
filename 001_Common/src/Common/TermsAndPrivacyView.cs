/*
 * Wires the terms screen's buttons once Zenject injects its dependencies. The accept button passes
 * acceptance to TermsAndPrivacyController. The terms and privacy buttons fetch the current
 * country's settings and open the matching URL through BrowserController. Listeners are added in
 * Construct, so each call to it adds another set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Common.Browser;

namespace Common
{
	public class TermsAndPrivacyView : MonoBehaviour 
	{
		[SerializeField]
		private Button _acceptButton;
		[SerializeField]
		private Button _termsButton;
		/// <summary>
		/// Several buttons can open the privacy page, and each one gets the same listener.
		/// </summary>
		[SerializeField]
		private Button[] _privacyButtons;
		
		private TermsAndPrivacyController _termsAndPrivacyController;
		private BrowserController _browserController;

		[Inject]
		private CountryHelper _countryHelper;
		
		[Inject]
		private void Construct(TermsAndPrivacyController termsAndPrivacyController, BrowserController browserController)
		{
			_termsAndPrivacyController = termsAndPrivacyController;
			_browserController = browserController;
		
			_acceptButton.onClick.AddListener(HandleAccept);
			_termsButton.onClick.AddListener(ShowTerms);
			foreach(var button in _privacyButtons)
			{
				button.onClick.AddListener(ShowPrivacy);
			}
			_acceptButton.interactable = true;
		}
		
		private void ShowTerms()
		{
			
			_countryHelper.GetCurrentCountrySettings()
			    .Done(settings =>
			    {
				    _browserController.OpenWithCachedFallback(settings.TermsOfUseUrl);
			    });
			
		}
		
		private void ShowPrivacy()
		{
			_countryHelper.GetCurrentCountrySettings()
			    .Done(settings =>
			    {
				    _browserController.OpenWithCachedFallback(settings.PrivacyUrl);
			    });
		}
		
		private void HandleAccept()
		{
			// The button is disabled before accepting so repeated taps cannot accept again. Only
			// Construct makes it interactable again.
			_acceptButton.interactable = false;
			_termsAndPrivacyController.AcceptTermsAndConditions();
		}
	}
}
