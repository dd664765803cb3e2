/*
 * Drives the login form: the username field and PIN pad fill one LoginRequest, and the login
 * button checks internet reachability before passing that request to LoginController and switching
 * to the wait page. OnEnable and the error page's try-again action both call Restart, which swaps
 * in a fresh request and restarts the page sequence, so each visit starts empty. The username is
 * also pushed to the reset-password controller at each end of edit, and that flow takes its
 * account name from there.
 */
using GalnoRex;
using CalvaVan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace Common.Login {
	public class LoginViewController : MonoBehaviour {
		[SerializeField] private PageGroup _pageGroup;
		[SerializeField] private LoginPageGroupSequence _pageGroupSequence; 
		[SerializeField] private Page _waitPage;
		[SerializeField] private ResetPasswordViewController _resetController;
		
		[Header("Username")]
		[SerializeField] private TMP_InputField _usernameField;
		[SerializeField] private UsernameValidator _usernameValidator;
		
		[Header("Password")]
		[SerializeField, FormerlySerializedAs("_passwordHandler")] private PasswordInput _passwordInput;
		[SerializeField] private PasswordInputValidator _passwordValidator;
		[FormerlySerializedAs("_passwordButton"), SerializeField] private Button _loginButton;

		[Header("Errors")]
		[SerializeField] private ErrorPageController _errorPage;

		[Inject] private readonly Common.Download.IInternetReachabilityChecker _internetReachability;
		[Inject] private readonly BackendService _backendService;
		[Inject] private readonly LoginController _loginController;

		private LoginRequest _loginRequest = new LoginRequest();

		private void Start()
		{
			_usernameField.onEndEdit.AddListener(OnEditUserName);
			// The validators get a lambda rather than a value, so after Restart replaces
			// _loginRequest they read the new request's fields.
			_usernameValidator.ValueOnEnable = () => _loginRequest.Username;
			
			_passwordInput.onValueChanged.AddListener(OnEditPassword);
			_passwordValidator.ValueOnEnable = () => _loginRequest.Pin;
			
			_loginButton.onClick.AddListener(OnLogin);
			
			_errorPage.SetTryAgainAction(Restart);
		}

		private void OnEnable()
		{
			Restart();
		}

		private void Restart()
		{
			_loginRequest   = new LoginRequest();
			_pageGroupSequence.Restart(false);
		}

		private void OnEditUserName(string username)
		{
			_loginRequest.Username = username;
			// Passed on each edit because ResetPasswordViewController copies only the username as
			// it is at that moment.
			_resetController.SetRequest(_loginRequest);
		}

		private void OnEditPassword()
		{
			_loginRequest.Pin = _passwordInput.Password;
		}

		private void OnLogin()
		{
			_internetReachability.CheckReachability().Done(connected =>
			{
				if (connected) 
				{
					// Disabled before the request is sent so a second tap cannot start another
					// login.
					_loginButton.interactable = false;
					_loginController.ExecuteLoginRequest(_loginRequest);
					_pageGroup.SetCurrentPage(_waitPage);
				}
				else 
				{
					_errorPage.ShowError(Localizer.Localize("[error_no_internet]"));		
				}	
			}); 
		}
	}
}
