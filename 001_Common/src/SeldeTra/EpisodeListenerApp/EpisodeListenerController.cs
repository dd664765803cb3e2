/*
 * Runs one episode detection. StartListening either schedules a detection with a fixed code in the
 * editor or asks the audio listener. The returned code is then looked up in the episode
 * repository. A match is stored and fired on the detected signal, and anything else fires the
 * failed signal. The stored episode is later sent to the backend by
 * CollectRewardFromDetectedVideo, or dropped by ClearResult.
 */
using GalnoRex;
using Common.Repositories;
using RSG;
using UnityEngine;
using Zenject;
using Common.Content;
using DG.Tweening;

namespace SeldeTra.EpisodeListenerApp
{
	public sealed class EpisodeListenerController
	{
		[Inject] private readonly BackendService _backendService;
		[Inject] private readonly AcrEpisodeRepository _acrEpisodeRepository;
		[Inject] private readonly AcrCloudListener _acrCloudListener;

		[Inject] private readonly EpisodeDetectedSignal.Trigger _episodeDetectedTrigger;
		[Inject] private readonly EpisodeDetectionFailedSignal.Trigger _episodeFailedTrigger;

		private AcrEpisode _detectedEpisode;

		public void StartListening()
		{
			_detectedEpisode = null;

			if (Application.isEditor)
			{
				DOTween.Kill(this);

				// In the editor, a detection with the fixed code runs after a random 2 to 13
				// seconds, ignoring time scale. The tween carries this controller's id, so
				// DOTween.Kill(this) here and in StopListening cancels it.
				DOVirtual.DelayedCall(Random.Range(2f, 13f), () => DetectEpisode("acr code"), true)
					.SetId(this); 
			}
			else
			{
				_acrCloudListener.StartListening()
					.Done(OnListeningDone);
			}
		}

		public bool HasResult()
		{
			return _detectedEpisode != null;
		}

		/// <summary>
		/// Drops the detected episode, so its reward is not collected.
		/// </summary>
		public void ClearResult()
		{
			_detectedEpisode = null;
		}

		void OnListeningDone(AcrCloudListener.ListeningResult listeningResult)
		{
			if (listeningResult.IsSucces)
			{
				DetectEpisode(listeningResult.Result);
			} else
			{
				OnFailure(listeningResult.Result);
			}
		}

		public void StopListening()
		{
			if (Application.isEditor)
			{
				DOTween.Kill(this);
			}
			else
			{
				_acrCloudListener.StopListening();
			}
		}

		public IPromise CollectRewardFromDetectedVideo()
		{
			Promise p = new Promise();
			// Needs a stored episode, so callers check HasResult first. The field is cleared as
			// soon as the request is sent, not when the backend answers.
			_backendService.EpisodeIdentify(_detectedEpisode.Id)
						   .Done(vo => {
								 p.Resolve();
							 });

			_detectedEpisode = null;
			p.Done();
			return p;
		}

		public void GetReward()
		{
			CollectRewardFromDetectedVideo()
						   .Done();
		}

		void OnFailure(string result)
		{
			_episodeFailedTrigger.Fire(result);
		}

		void DetectEpisode(string code)
		{
			// A code not found in the repository counts as the "None" failure.
			if (_acrEpisodeRepository.HasEpisodeWithAcrCode(code) == true)
			{
				_detectedEpisode = _acrEpisodeRepository.GetEpisodeFromAcrCode(code);
				_episodeDetectedTrigger.Fire(_detectedEpisode);
			}

			else
			{
				OnFailure("None");
			}
		}

		public void CheatResult(AcrEpisode ep)
		{
			_detectedEpisode = ep;
		}
	}
}
