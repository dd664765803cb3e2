/*
 * Runs the forgotten-username flow: the player enters an email, the service checks that it exists
 * and then asks for the usernames to be sent, and the page group moves to the email-sent page. A
 * rejection from the email check shows the localized email error, whose try-again action, like
 * OnEnable, calls Restart to re-enable the button and return to the start page.
 */
using Melvevia;
using CalvaVan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Common.Login {
	/// <summary>
	/// Handle the pages that happen when the player forgets their username
	/// </summary>
	public sealed class LostUsernameViewController : MonoBehaviour {
		[SerializeField] private PageGroup _pageGroup;
		
		[SerializeField] private Page _emailSentPage;
		
		[Header("Email")]
		[SerializeField] private TMP_InputField _emailField;
		[SerializeField] private Button _emailButton;
		
		[Header("Errors")]
		[SerializeField] private ErrorPageController _errorPage;
		
		[Inject] private MelveviaService _melveviaService;

		private void Start()
		{
			_emailButton.onClick.AddListener(OnEmailContinue);

			_errorPage.SetTryAgainAction(Restart);
		}

		private void OnEnable() {
			Restart();
		}

		private void OnEmailContinue() {
			// Stays disabled until Restart, so the request goes out once per visit or retry.
			_emailButton.interactable = false;
			
			_melveviaService.EnsureEmailExists(_emailField.text)
				.Catch(ex => { _errorPage.ShowError(Localizer.Localize("[error_failed_email]")); })
				.Then(() => _melveviaService.RequestUsernames(_emailField.text))
				.Done(() => _pageGroup.SetCurrentPage(_emailSentPage));
		}

		private void Restart() {
			_emailButton.interactable = true;
			_pageGroup.SetStartPage();
		}
	}
}
