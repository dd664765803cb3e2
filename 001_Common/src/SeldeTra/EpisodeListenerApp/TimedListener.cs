/*
 * Runs each time the object is enabled. It first records about one second of microphone audio to
 * check that any sound comes in. If sound is found, it starts the controller and waits _listenTime
 * for a detected or failed signal, showing the seconds left. Silence fires "NoMic", and running
 * out of time fires "None". Either signal handler shows a page, then stops the routine,
 * unsubscribes and stops the controller; disabling does the same stop.
 */
using UnityEngine;
using Zenject;
using TMPro;
using Common;
using Common.Content;

namespace SeldeTra.EpisodeListenerApp
{
	public class TimedListener : MonoBehaviour
	{
		[SerializeField] TMP_Text _timerText;
		[SerializeField] float _listenTime;

		EpisodeListenerController _controller;
		EpisodeDetectedSignal _episodeDetectedSignal;
		EpisodeListenerMainView _mainView;
		Coroutine _listeningRoutine;
		EpisodeDetectionFailedSignal _episodeFailedSignal;
		EpisodeDetectionFailedSignal.Trigger _episodeFailedTrigger;
		CooldownController _cooldownController;

		[Inject]
		public void Construct(
			EpisodeListenerMainView mainView,
			EpisodeListenerController controller,
			EpisodeDetectedSignal episodeDetectedSignal,
			EpisodeDetectionFailedSignal episodeFailedSignal,
			EpisodeDetectionFailedSignal.Trigger episodeFailedTrigger,
			CooldownController cooldownController
			)
		{
			_controller = controller;
			_episodeDetectedSignal = episodeDetectedSignal;
			_episodeFailedSignal = episodeFailedSignal;
			_episodeFailedTrigger = episodeFailedTrigger;
			_mainView = mainView;
			_cooldownController = cooldownController;
		}

		void OnEnable()
		{
			_listeningRoutine = StartCoroutine(ListeningRoutine());
		}

		void OnDisable()
		{
			// The level check's recording ends too, if it was still running.
			Microphone.End(null);
			StopListening();
		}

		System.Collections.IEnumerator ListeningRoutine()
		{
			_timerText.text = Localizer.Localize("[collect_pleasewait]");
			const int sampleWindow = 128;

			// Records into a looping one-second clip at 44100 Hz, so the write position wraps and
			// only the latest samples are read.
			AudioClip clip = Microphone.Start(null, true, 1, 44100);
			var hasInput = false;
			var timer = 1f;

			while (timer > 0f)
			{
				var volume = 0f;
				var waveData = new float[sampleWindow];
				// Reads the 128 samples ending one before the write head. Until the head passes
				// 129 the position is negative, so the frame is skipped while the second still
				// counts down.
				var micPosition = Microphone.GetPosition(null) - (sampleWindow + 1);
				if (micPosition < 0)
				{
					timer -= Time.deltaTime;
					yield return null;
					continue;
				}

				clip.GetData(waveData, micPosition);
				for (var i = 0; i < sampleWindow; i++)
				{
					// Squaring gives each sample's power. Any nonzero sample counts as input.
					var wavePeak = waveData[i] * waveData[i];
					if (volume < wavePeak)
					{
						volume = wavePeak;
					}
				}

				if (volume > 0f)
				{
					hasInput = true;
					// Setting the timer to 0 ends the loop after this frame.
					timer = 0f;
				}

				timer -= Time.deltaTime;
				yield return null;
			}

			Microphone.End(null);

			if (hasInput)
			{
				StartListening();

				var endTime = Time.time + _listenTime;
				while (Time.time < endTime)
				{
					_timerText.text = string.Format(Localizer.Localize("[collect_still_detecting]", Mathf.RoundToInt(endTime - Time.time)));
					yield return null;
				}
				// Reached only when no signal handler has stopped the routine first. The
				// subscribed failed handler then shows the failed page.
				_episodeFailedTrigger.Fire("None");
			}
			else
			{
				_episodeFailedTrigger.Fire("NoMic");
				// The handlers are not subscribed on this path, so the failed page is shown
				// directly.
				_mainView.ShowFailedPage();
			}
		}

		void StartListening()
		{
			_controller.StartListening();
			_episodeDetectedSignal.Event += HandleEpisodeDetected;
			_episodeFailedSignal.Event += HandleEpisodeFailed;
		}

		void StopListening()
		{
			// Also stops the routine when called from its own signal handlers.
			if(_listeningRoutine != null)
			{
				StopCoroutine(_listeningRoutine);
			}
			_episodeDetectedSignal.Event -= HandleEpisodeDetected;
			_episodeFailedSignal.Event -= HandleEpisodeFailed;
			_controller.StopListening();
		}

		void HandleEpisodeDetected(AcrEpisode episode)
		{
			// An episode still on its own cooldown is dropped and turned into a "WaitDay" failure;
			// the failed handler then shows the failed page.
			if(_cooldownController.GetDuration(episode.Id) > 0)
			{
				_controller.ClearResult();
				_episodeFailedTrigger.Fire("WaitDay");
			}
			else
			{
				_mainView.ShowFoundEpisode(episode);
			}
			StopListening();
		}

		void HandleEpisodeFailed(string result)
		{
			_mainView.ShowFailedPage();
			StopListening();
		}
	}
}
