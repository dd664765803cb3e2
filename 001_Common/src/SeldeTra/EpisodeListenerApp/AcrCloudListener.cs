/*
 * Listens through the microphone and asks the ACRCloud SDK which episode is playing, reporting the
 * outcome as a ListeningResult promise. StartListening starts recording, looks up the country and
 * that country's backend config, then builds an ACRCloudWorker with the returned host and keys;
 * the SDK later calls OnResult, which stops recording and resolves the promise from the parsed
 * response. Update feeds the recorder and samples Volume each frame while a listen is running, and
 * StopListening ends a listen early. _isProcessing gates these calls, so only one listen runs at a
 * time.
 */
using System;
using System.Collections.Generic;
using Common.Json;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using GalnoRex;
using GalnoRex.Content;

using UnityToolbag;

namespace SeldeTra.EpisodeListenerApp {
	public class AcrCloudListener : MonoBehaviour, ACRCloud.IACRCloudWorkerListener {
		[Inject] private BackendService m_backendService;
		[Inject] private ICountryDetector m_countryDetector;

		[Inject] private IJsonDeserializer m_jsonDeserialize;
		
		public class ListeningResult
		{
			/// <summary>
			/// Result holds the matched acrid when IsSucces is true, otherwise a reason such as
			/// "NoMic", "None", "Serialize", "Multiple" or the service's status message.
			/// </summary>
			public bool IsSucces;
			public string Result;
		}
		
		private ACRCloud.ACRCloudRecorder _acrCloudRecorder;
		private ACRCloud.ACRCloudWorker   _acrCloudWorker;

		private bool   _isProcessing;
		private float  _volume;
		public  float  Volume { get { return _volume; }}

		private Promise<ListeningResult> _detectingPromise;
		
		void Start()
		{
			_acrCloudRecorder = ACRCloud.ACRCloudRecorder.getInstance();
			// In the editor init is skipped and the recorder kept; on a device a failed init drops
			// it, so every later StartListening returns "NoMic".
			if (!Application.isEditor && !_acrCloudRecorder.init(gameObject))
				_acrCloudRecorder = null;
		}

		void Update() 
		{
			// Volume only changes while a listen is running and keeps its last value afterwards.
			if (_isProcessing && _acrCloudRecorder != null) {				
				_acrCloudRecorder.Update();
				_volume = _acrCloudRecorder.getVolume();
			}
		}

		public IPromise<ListeningResult> StartListening()
		{
			if (!_isProcessing && _acrCloudRecorder != null)
			{
				if (!_acrCloudRecorder.StartRecord())
				{
					Debug.LogError("[ACRCLOUDLISTENER]\tStart Microphone Record error");

					ListeningResult result = new ListeningResult() { IsSucces = false, Result = "NoMic" };
					return Promise<ListeningResult>.Resolved(result);
				}
				// Processing from here on, so a second call before the lookups resolve is refused.
				_isProcessing = true;
				
				// Created before the lookups start, so a failed lookup can settle it; OnResult
				// resolves it.
				_detectingPromise = new Promise<ListeningResult>();
				var detectingPromise = _detectingPromise;

				// The recognition keys come from the backend per country, so the worker starts
				// only after both lookups resolve; if either fails, the recording stops and the
				// listen ends without a result.
				m_countryDetector.DetectCountry()
					.Then(countryCode => m_backendService.GetCountryConfig(countryCode))
					.Done(config =>
						{
							var configACRCloud = new Dictionary<string, object>()
							{
								{"host", config.host},
								{"access_key", config.access_key},
								{"access_secret", config.access_secret}
							};

							_acrCloudWorker = new ACRCloud.ACRCloudWorker (this, _acrCloudRecorder, configACRCloud);
							_acrCloudWorker.Start();
							_isProcessing = true;
						},
						ex =>
						{
							// A listen started since then is left alone.
							if (detectingPromise != _detectingPromise)
								return;

							_isProcessing = false;
							_acrCloudRecorder.StopRecord ();
							detectingPromise.Resolve(new ListeningResult() { IsSucces = false, Result = "None" });
						}
					);
			} else {
				// Reached when there is no recorder and also when a listen is already running,
				// which is likewise answered with "NoMic".
				Debug.Log("failed to find mic");
				ListeningResult result = new ListeningResult() { IsSucces = false, Result = "NoMic" };
				return Promise<ListeningResult>.Resolved(result);
			}

			return _detectingPromise;
		}

		public void StopListening()
		{
			if (_isProcessing && _acrCloudRecorder != null) {
				_isProcessing = false;
				_acrCloudRecorder.StopRecord ();
				// The worker is made only once the lookups resolve.
				if (_acrCloudWorker != null)
					_acrCloudWorker.StopRecordToRecognize ();
			}
		}

		public void OnResult(string result) 
		{
			// The SDK's callback is handed to UnityToolbag's Dispatcher, which runs it on Unity's
			// main thread.
			Dispatcher.Invoke(() =>
			{
				_isProcessing = false;

				if(_acrCloudRecorder != null)
				{
					_acrCloudRecorder.StopRecord ();
					_acrCloudWorker.StopRecordToRecognize ();
				}
							
				// Recording is stopped before this check, so a late or duplicate result still ends
				// recording but cannot resolve the promise a second time.
				if (_detectingPromise == null || _detectingPromise.CurState != PromiseState.Pending)
					return;
				
				var detectionResult = new ListeningResult()
				{
					IsSucces = false,
					Result   = "None"
				};
				
				AcrCloudVO detectedACRObject = m_jsonDeserialize.Deserialize<AcrCloudVO>(result);
				if (detectedACRObject == null)
				{
					detectionResult.Result = "Serialize";
				}
				else if (detectedACRObject.status.msg.Equals("Success")) // if detect success
				{
					var customFiles = detectedACRObject.metadata.custom_files;

					// Two or more matching files cannot be told apart, so the result is "Multiple"
					// with IsSucces false and each candidate logged.
					if (customFiles.Count > 1)
					{
						detectionResult.Result = "Multiple";
						
						Debug.LogFormat(
							"Found multiple episodes ({0}):", customFiles.Count);
						
						for (int i = 0; i < customFiles.Count; i++)
						{
							Debug.LogFormat(
								"acrID: {0}"+
								"\naudioId: {1}"+
								"\ntitle: {2}",
								customFiles[i].acrid,
								customFiles[i].audio_id, customFiles[i].title);
						}
					}
					else
					{
						detectionResult.IsSucces = true;
						detectionResult.Result   = customFiles[0].acrid;
					}
				}
				else
				{
					// Any status other than "Success" is passed through as the result text.
					detectionResult.Result = detectedACRObject.status.msg;
				}
				
				_detectingPromise.Resolve(detectionResult);
			});
		}
	}
}
