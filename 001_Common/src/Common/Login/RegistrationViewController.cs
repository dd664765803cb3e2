/*
 * Drives the registration pages, collecting username, email and PIN into one RegistrationRequest
 * through field and keypad listeners. The username button reserves the name through
 * LoginController and advances the page sequence once that succeeds; the password button fills the
 * confirm page from the request; the confirm button sends the final registration and shows the
 * wait page. Both server steps go through WrapInInternetConnectionCheck, which shows the localized
 * no-internet error instead of calling when offline. OnEnable and the error page's try-again
 * action call Restart, and every privacy button opens the current country's privacy page.
 */
using System;
using GalnoRex;
using CalvaVan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Common.Browser;

namespace Common.Login {
	public class RegistrationViewController : MonoBehaviour {
		[SerializeField] PageGroup _pageGroup;

		[SerializeField] private LoginPageGroupSequence _pageGroupSequence;
		[SerializeField] private Page _waitPage;
		
		[SerializeField] private Button[] _privacyButtons;
		
		[Header("Username")] [SerializeField] private TMP_InputField _usernameField;
		[SerializeField] private UsernameValidator _usernameValidator;
		[SerializeField] private Button _usernameButton;
		
		[Header("Email")] [SerializeField] private TMP_InputField _emailField;
		[SerializeField] private EmailValidator _emailValidator;

		[Header("Password")] [FormerlySerializedAs("_passwordHandler")] [SerializeField] private PasswordInput _passwordInput;
		[SerializeField] private PasswordInputValidator _passwordInputValidator;
		[SerializeField] private Button _passwordButton;

		[Header("Confirm")]
		[SerializeField] private TextMeshProUGUI _email;
		[SerializeField] private TextMeshProUGUI _username;
		[SerializeField] private PasswordDigitHolder _passwordDigitHolder;
		[SerializeField] private Button           	 _confirmButton;

		[SerializeField, Header("Errors")] private ErrorPageController _errorPage;

		[Inject] private readonly BackendService _backendService;
		[Inject] private readonly LoginController _loginController;
		[Inject] private readonly BrowserController _browserController;
		[Inject] private readonly CountryHelper _countryHelper;
		[Inject] private readonly Common.Download.IInternetReachabilityChecker _internetReachability;

		private RegistrationRequest _registrationRequest = new RegistrationRequest();
		
		private void Start()
		{
			// Updates on every keystroke, so the request always holds the field's current text.
			_usernameField.onValueChanged.AddListener(OnEditUserName);
			// Validators read the request through a lambda so they see the fresh object Restart
			// creates, not the one present at Start.
			_usernameValidator.ValueOnEnable = () => _registrationRequest.Username;
			_usernameButton.onClick.AddListener(ClaimUsername);
			
			_emailField.onValueChanged.AddListener(OnEditEmail);
			_emailValidator.ValueOnEnable = () => _registrationRequest.Email;
			
			_passwordInput.onValueChanged.AddListener(OnEditPassword);
			_passwordInputValidator.ValueOnEnable = () => _registrationRequest.Password;
			_passwordButton.onClick.AddListener(ShowConfirmScreen);

			_confirmButton.onClick.AddListener(ConfirmRegistration);

			_errorPage.SetTryAgainAction(Restart);

			foreach (var privacyButton in _privacyButtons)
				privacyButton.onClick.AddListener(ShowPrivacy);
		}
		
		private void OnEnable()
		{
			Restart();
		}

		/// <summary>
		/// The username and confirm buttons are enabled again for a new attempt.
		/// </summary>
		private void Restart()
		{
			_usernameButton.interactable = true;
			_confirmButton.interactable  = true;
			_registrationRequest         = new RegistrationRequest();

			_pageGroupSequence.Restart(false);
		}
		
		private void OnEditUserName(string value)
		{
			_registrationRequest.Username = value;
		}

		private void ClaimUsername() {
			
			WrapInInternetConnectionCheck(() => {
				// Disabled only once the device is online, so an offline tap leaves it usable for
				// another try.
				_usernameButton.interactable = false;

				_loginController.ClaimUserName(_registrationRequest).Done(() =>
				{
					// The page sequence moves on only after the claim promise resolves.
					_pageGroupSequence.Next();
				});
			});
		}

		private void OnEditEmail(string value) {
			_registrationRequest.Email = value;
		}

		private void OnEditPassword()
		{
			_registrationRequest.Password = _passwordInput.Password;
		}

		private void ShowConfirmScreen()
		{
			_email.text    = _registrationRequest.Email;
			_username.text = _registrationRequest.Username;
			// The confirm page shows the PIN as digit sprites rather than text.
			_passwordDigitHolder.SetPassword(_registrationRequest.Password);
		}

		private void ConfirmRegistration()
		{
			WrapInInternetConnectionCheck(() => {
				// Disabled before sending so the registration cannot be submitted twice; Restart
				// re-enables it.
				_confirmButton.interactable = false;
				_loginController.FinishRegisterRequest(_registrationRequest);
				_pageGroup.SetCurrentPage(_waitPage);
			});
		}

		private void WrapInInternetConnectionCheck(Action connectedAction) 
		{
			_internetReachability.CheckReachability().Done(connected =>
			{
				if (connected) 
				{
					connectedAction();
				}
				else 
				{
					_errorPage.ShowError(Localizer.Localize("[error_no_internet]"));		
				}	
			}); 
		}

		private void ShowPrivacy() {
			// The privacy URL depends on the detected country, so the settings are fetched each
			// time a privacy button is tapped.
			_countryHelper.GetCurrentCountrySettings().Done(settings => {
				_browserController.OpenWithCachedFallback(settings.PrivacyUrl);
			});
		}
	}
}
