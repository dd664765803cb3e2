/*
 * Collects backend and network errors reported on two signals into a list. It opens the error
 * scene additively on top of the loaded scenes, only once until CloseErrorScene. ErrorMainView
 * takes the list with GetErrors.
 */
using System;
using System.Collections.Generic;
using GalnoRex;
using GalnoRex.Signals;
using RestSharp;
using UnityEngine.SceneManagement;

namespace SeldeTra.ErrorApp
{
	public class ErrorController
	{
		[Serializable]
		public class Settings
		{
			[SceneSelect]
			public string ErrorScene;
		}

		private readonly List<ErrorMessage> _errors;
		private readonly Settings _settings;
		private bool _isErrorSceneOpen;

		public ErrorController(NetworkErrorSignal networkErrorSignal, BackendErrorSignal backendErrorSignal, Settings settings)
		{
			_errors = new List<ErrorMessage>();
			_settings = settings;

			backendErrorSignal.Event += HandleBackendError;
			networkErrorSignal.Event += HandleNetworkError;
		}

		public IEnumerable<ErrorMessage> GetErrors()
		{
			// Returns a copy and empties the list, so each error is handed out once.
			var errorsToReturn = new List<ErrorMessage>(_errors);
			_errors.Clear();
			return errorsToReturn;
		}

		void HandleBackendError(ErrorResponseVO error, string fullError, IRestResponse response)
		{
			_errors.Add(new ErrorMessage(error.message, fullError, error.code, response));
			OpenErrorScene();
		}

		void HandleNetworkError(string message, string fullError, IRestResponse response)
		{
			_errors.Add(new ErrorMessage(message, fullError, string.Empty, response));
			OpenErrorScene();
		}

		public void OpenErrorScene()
		{
			// Errors arriving while the scene is open are only queued.
			if (_isErrorSceneOpen) return;

			SceneManager.LoadSceneAsync(_settings.ErrorScene, LoadSceneMode.Additive);
			_isErrorSceneOpen = true;
		}

		public void CloseErrorScene()
		{
			SceneManager.UnloadScene(_settings.ErrorScene);
			_isErrorSceneOpen = false;
		}
	}
}
