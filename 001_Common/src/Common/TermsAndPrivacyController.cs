/*
 * Holds the player back until the terms are accepted. Acceptance is stored as a PlayerPrefs key.
 * Until that key exists, WaitForTermsAndConditionsAccept loads a scene and keeps a pending
 * promise. A later AcceptTermsAndConditions call writes the key and resolves that promise. The
 * chain then unloads the scene if it was loaded additively.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using RSG;
using CalvaVan.Utils;


namespace Common
{
	public class TermsAndPrivacyController 
	{
		private const string _readTermsAndConditionsKey = "calvavan.readTermsAndConditions";
		
		private readonly Settings _settings;
		private readonly CalvaVan.Utils.SceneLoader _sceneLoader;
		private IPendingPromise _termsAndConditionsPromise;

		[Inject]
		public TermsAndPrivacyController(Settings settings, CalvaVan.Utils.SceneLoader sceneLoader)
		{
			_settings = settings;
			_sceneLoader = sceneLoader;
		}
		
		/// <summary>
		/// Only the key's presence is checked, not its value.
		/// </summary>
		public bool HasAcceptedTermsAndConditions => PlayerPrefs.HasKey(_readTermsAndConditionsKey);
		
		public IPromise WaitForTermsAndConditionsAccept()
		{
			if(HasAcceptedTermsAndConditions)
			{
				return Promise.Resolved();
			}
			else
			{
				Promise promise = new Promise();
				_termsAndConditionsPromise = promise;
				
				// The returned chain resolves only after the scene has loaded and an accept call
				// has resolved the stored promise.
				return _sceneLoader.LoadScene(_settings.Scene, _settings.SceneLoadMode)
					.Then(() => promise)
					.Then(() =>
					{
						if(_settings.SceneLoadMode == LoadSceneMode.Additive)
						{
							SceneManager.UnloadScene(_settings.Scene);
						}
					});
			}
		}
		
		public void AcceptTermsAndConditions()
		{
			// The key is written even when no wait is pending, so any later wait resolves at once.
			PlayerPrefs.SetInt(_readTermsAndConditionsKey, 1);
			if(_termsAndConditionsPromise != null)
			{
				_termsAndConditionsPromise.Resolve();
			}
		}
		
		[Serializable]
		public class Settings
		{
			[SceneSelect]
			public string Scene;
			public LoadSceneMode SceneLoadMode;
		}
	}
}
