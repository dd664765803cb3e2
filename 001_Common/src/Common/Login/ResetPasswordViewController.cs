/*
 * Runs the forgotten-password flow in three steps on one page group: the email step checks the
 * address and requests a reset token, the token step looks the typed token up and opens the
 * update-password page, and the password step sends the new PIN for the stored username and shows
 * the success page. Each step's button is disabled when pressed; Restart, called by OnEnable and
 * the error page's try-again action, re-enables all three, clears the stored PIN and returns to
 * the start page.
 */
using System;
using Melvevia;
using GalnoRex;
using CalvaVan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Common.Login {
	
	/// <summary>
	/// Handle the pages that happen when the player forgets their password
	/// </summary>
	public sealed class ResetPasswordViewController : MonoBehaviour 
	{
		[SerializeField] private PageGroup _pageGroup;

		[SerializeField] private Page _updatePasswordPage;
		[SerializeField] private Page _emailSentPage;
		[SerializeField] private Page _successPage;
		
		[Header("Email")]
		[SerializeField] private TMP_InputField _emailField;
		[SerializeField] private EmailValidator _emailValidator;
		[SerializeField] private Button _emailButton;

		[FormerlySerializedAs("_passwordHandler")] [Header("Password")]
		[SerializeField] private PasswordInput _passwordInput;
		[SerializeField] private PasswordInputValidator _passwordInputValidator;
		[SerializeField] private Button _passwordButton;

		[Header("Token")]
		[SerializeField] private TMP_InputField _tokenInputField;
		[SerializeField] private PasswordTokenValidator _tokenInputValidator;
		[SerializeField] private Button _tokenButton;

		[Header("Errors")]
		[SerializeField] private ErrorPageController _errorPage;

		[Inject] private readonly MelveviaService _melveviaService;
		
		/// <summary>
		/// Set only through SetRequest from the login form; an empty value makes the password step
		/// show an error instead of calling the service.
		/// </summary>
		private string _username;
		private string _password;

		private void Start()
		{
			_emailButton.onClick.AddListener(OnEmailContinue);
			_tokenButton.onClick.AddListener(OnTokenContinue);
			_passwordButton.onClick.AddListener(OnPasswordContinue);

			_errorPage.SetTryAgainAction(Restart);
		}

		private void OnEnable()
		{
			Restart();
		}

		public void SetRequest(LoginRequest request)
		{
			_username = request.Username;
		}

		private void OnEmailContinue()
		{
			_emailButton.interactable = false;
			
			_melveviaService.EnsureEmailExists(_emailField.text)
				.Catch(ex =>
				{
					_errorPage.ShowError(Localizer.Localize("[error_failed_email]"));
				})
				.Then(() => _melveviaService.RequestPasswordResetToken(_emailField.text))
				.Done(() => 
				{
					_pageGroup.SetCurrentPage(_emailSentPage);
					// Cleared after success so the address is not left in the field.
					_emailField.text = string.Empty;
				});
		}

		private void Restart()
		{
			_emailButton.interactable    = true;
			_tokenButton.interactable    = true;
			_passwordButton.interactable = true;
			_password                    = string.Empty;
		
			_pageGroup.SetStartPage();
		}
		
		private void OnTokenContinue()
		{
			_tokenButton.interactable = false;
			// The token is upper-cased and trimmed before lookup, so " ab12 " becomes "AB12". The
			// returned token is not used; success only moves to the update page.
			_melveviaService.GetResetToken(_tokenInputField.text.ToUpperInvariant().Trim())
				.Done((token) => { ShowPasswordUpdatePage(); });
		}

		private void ShowPasswordUpdatePage()
		{
			_pageGroup.SetCurrentPage(_updatePasswordPage);
		}

		private void OnPasswordContinue() 
		{
			_passwordButton.interactable = false;
			if (string.IsNullOrEmpty(_username))
			{
				_errorPage.ShowError(Localizer.Localize("[reset_passcode_incorrect_username_error]"));
			}
			else
			{
				_password = _passwordInput.Password;

				_melveviaService.UpdatePassword(_username, _password)
					.Done(() => _pageGroup.SetCurrentPage(_successPage));
			}
		}
	}
}
