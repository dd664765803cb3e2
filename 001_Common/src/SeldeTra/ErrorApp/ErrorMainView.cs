/*
 * Shows the first queued error in brackets, with Dismiss and Help buttons, and dismissing unloads
 * the error scene. ErrorMessage holds one error with its trimmed text, code, full text and REST
 * response.
 */
using System.Linq;
using System.Net;
using JetBrains.Annotations;
using RestSharp;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace SeldeTra.ErrorApp
{
	public class ErrorMainView : MonoBehaviour
	{
		[SerializeField] Button _dismissButton;
		[SerializeField] Button _helpButton;
		[SerializeField] TMP_Text _errorMessage;

		[Inject]
		ErrorController _errorController;

		ErrorMessage _firstErrorMessage;

		void Start()
		{
			var errors = _errorController.GetErrors();

			// Only the first error is shown, and GetErrors has already emptied the queue of all of
			// them.
			_firstErrorMessage = errors.First();

			SetErrorMessage(_firstErrorMessage);
			_dismissButton.onClick.AddListener(HandleDismiss);
			_helpButton.onClick.AddListener(HandleHelp);
		}

		void HandleHelp()
		{
			Application.OpenURL("http://help.support.example/ics/support/KBList.asp?folderID=180");
		}

		void HandleDismiss()
		{
			// Turned off before unloading, so the button acts on one tap only.
			_dismissButton.interactable = false;
			_errorController.CloseErrorScene();
		}

		void SetErrorMessage(ErrorMessage errorMessage)
		{
			var nicifiedErrorMessage = NicyfyErrorMessage(errorMessage);
			_errorMessage.text = string.Format("({0})", nicifiedErrorMessage);
		}

		string NicyfyErrorMessage(ErrorMessage errorMessage)
		{
			// Checks in order: an empty message, a localized tag named by the error code, a tag
			// named by the HTTP status description, then a host resolution failure, else the
			// default text. Example: code "42" with a "[42]" tag shows that tag's text.
			if(string.IsNullOrEmpty(errorMessage.Message)){return Localizer.Localize("[label_error_default]");}

			if(!string.IsNullOrEmpty(errorMessage.Code) && Localizer.HasTag(("[" + errorMessage.Code + "]")))
			{
				return Localizer.Localize(("[" + errorMessage.Code + "]"));
			}
			if(errorMessage.Response != null && Localizer.HasTag(("[" + errorMessage.Response.StatusDescription + "]")))
			{
				return Localizer.Localize(("[" + errorMessage.Response.StatusDescription + "]"));
			}
			if(errorMessage.Message.Contains("resolve host"))
			{
				return Localizer.Localize("[error_no_internet]");
			}

			return Localizer.Localize("[label_error_default]");
		}
	}

	public sealed class ErrorMessage
	{
		public ErrorMessage(string message, string fullError, [CanBeNull] string errorCode, [CanBeNull] IRestResponse response)
		{
			// Null becomes empty before trimming, so Message is never null.
			message = message ?? string.Empty;
			_message = message.Trim();
			_code = errorCode;
			_fullError = fullError;
			_response = response;
		}

		readonly string _message;
		readonly string _fullError;
		readonly IRestResponse _response;
		readonly string _code;

		public string FullError { get { return _fullError; } }
		public string Message { get { return _message; } }
		public string Code { get { return _code; } }
		public IRestResponse Response { get { return _response; } }
		/// <summary>
		/// With no response, HttpCode reports OK.
		/// </summary>
		public HttpStatusCode HttpCode { get { return _response != null ? _response.StatusCode : HttpStatusCode.OK; } }
	}
}
