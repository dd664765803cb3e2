/*
 * Forwards two injected signals, cooldown ready with an id and episode detection failed with a
 * message, to UnityEvents set up in the inspector, so scene objects can react without referencing
 * the signals.
 */
using Common;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using UnityEventExt;

namespace SeldeTra.EpisodeListenerApp {
	public class EpisodeEventListener : MonoBehaviour {
		/// <summary>
		/// A concrete subclass is needed because Unity does not serialize generic
		/// UnityEvent&lt;uint&gt; fields directly.
		/// </summary>
		[System.Serializable] public class UintEvent   : UnityEvent<uint> {}

		private CooldownReadySignal       _cooldownReadySignal;
		private EpisodeDetectionFailedSignal _episodeFailedSignal;

		[SerializeField] private UintEvent   _onCooldownReady   = new UintEvent();
		[SerializeField] private StringEvent _onEpisodeFailed = new StringEvent();

		/// <summary>
		/// Zenject calls this before Start, which relies on both signals being set.
		/// </summary>
		[Inject]
		private void Construct(CooldownReadySignal           cooldownReadySignal,
		                       EpisodeDetectionFailedSignal episodeFailedSignal)
		{
			_cooldownReadySignal = cooldownReadySignal;
			_episodeFailedSignal = episodeFailedSignal;
		}

		private void Start()
		{
			_cooldownReadySignal.Event += CooldownReadySignal;
			_episodeFailedSignal.Event += EpisodeFailedSignal;
		}
		
		private void OnDestroy()
		{
			_cooldownReadySignal.Event -= CooldownReadySignal;
			_episodeFailedSignal.Event -= EpisodeFailedSignal;
		}

		private void EpisodeFailedSignal(string message)
		{
			_onEpisodeFailed.Invoke(message);
		}

		private void CooldownReadySignal(uint id)
		{
			_onCooldownReady.Invoke(id);
		}
	}
}
