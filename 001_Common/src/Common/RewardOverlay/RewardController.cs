using System;
using System.Collections.Generic;
using GalnoRex.Signals;
using RSG;
using UnityEngine.SceneManagement;
using Zenject;
using static GalnoRex.EventsResponseVO.Event;

namespace Common.RewardOverlay
{
	/// <summary>
	/// Shows the backend's rewards in the reward overlay, one at a time. While it listens, each reward event (a
	/// sword, credits, a content item, a reward collection) is queued, and the first one opens the overlay scene
	/// additively over the current one. The overlay's view subscribes to the On* events and calls
	/// StartShowingRewards, which raises the first reward; each TriggerNextReward raises the next. Asked for a
	/// reward when none is left, it closes the overlay and resolves WaitUntilOverlayIsClosed.
	/// </summary>
	public class RewardController
	{
		[Serializable]
		public class Settings
		{
			[SceneSelect]
			public string RewardOverlayScene;
		}

		public event Action<SwordUnlockData> OnSwordUnlock;
		public event Action<CreditsData> OnCredits;
		public event Action<ContentItemUnlockData> OnContentItem;
		public event Action<RewardCollectionData> OnChest;

		private readonly Settings _settings;
		private readonly SwordUnlockEventSignal _swordUnlockSignal;
		private readonly CreditsEventSignal _creditsSignal;
		private readonly ContentItemUnlockEventSignal _contentItemUnlockSignal;
		private readonly RewardCollectionSignal _rewardCollectionSignal;
		private readonly Queue<Action> _rewards = new Queue<Action>();
		private bool _isListening;
		private Promise _overlayClosed;

		[Inject]
		public RewardController(Settings settings,
		                        SwordUnlockEventSignal swordUnlockSignal,
		                        CreditsEventSignal creditsSignal,
		                        ContentItemUnlockEventSignal contentItemUnlockSignal,
		                        RewardCollectionSignal rewardCollectionSignal)
		{
			_settings = settings;
			_swordUnlockSignal = swordUnlockSignal;
			_creditsSignal = creditsSignal;
			_contentItemUnlockSignal = contentItemUnlockSignal;
			_rewardCollectionSignal = rewardCollectionSignal;
		}

		/// <summary>
		/// From now on reward events are queued and shown; calling it again changes nothing.
		/// </summary>
		public void StartListeningToRewardEvents()
		{
			if (_isListening) return;
			_isListening = true;
			_swordUnlockSignal.Event += HandleSwordUnlock;
			_creditsSignal.Event += HandleCredits;
			_contentItemUnlockSignal.Event += HandleContentItemUnlock;
			_rewardCollectionSignal.Event += HandleRewardCollection;
		}

		/// <summary>
		/// Later reward events are not shown; the rewards already queued still are.
		/// </summary>
		public void StopListeningToRewardEvents()
		{
			if (!_isListening) return;
			_isListening = false;
			_swordUnlockSignal.Event -= HandleSwordUnlock;
			_creditsSignal.Event -= HandleCredits;
			_contentItemUnlockSignal.Event -= HandleContentItemUnlock;
			_rewardCollectionSignal.Event -= HandleRewardCollection;
		}

		/// <summary>
		/// Called by the overlay's view once it has subscribed: raises the first queued reward.
		/// </summary>
		public void StartShowingRewards()
		{
			TriggerNextReward();
		}

		/// <summary>
		/// Raises the next queued reward, or closes the overlay when none is left.
		/// </summary>
		public void TriggerNextReward()
		{
			if (_rewards.Count > 0)
			{
				_rewards.Dequeue()();
			}
			else
			{
				CloseOverlay();
			}
		}

		/// <summary>
		/// Resolves when the open overlay has closed; at once when none is open.
		/// </summary>
		public IPromise WaitUntilOverlayIsClosed()
		{
			return _overlayClosed ?? Promise.Resolved();
		}

		private void HandleSwordUnlock(SwordUnlockData data)
		{
			Enqueue(() => OnSwordUnlock?.Invoke(data));
		}

		private void HandleCredits(CreditsData data)
		{
			Enqueue(() => OnCredits?.Invoke(data));
		}

		private void HandleContentItemUnlock(ContentItemUnlockData data)
		{
			Enqueue(() => OnContentItem?.Invoke(data));
		}

		private void HandleRewardCollection(RewardCollectionData data)
		{
			Enqueue(() => OnChest?.Invoke(data));
		}

		private void Enqueue(Action showReward)
		{
			_rewards.Enqueue(showReward);
			if (_overlayClosed == null)
			{
				_overlayClosed = new Promise();
				SceneManager.LoadSceneAsync(_settings.RewardOverlayScene, LoadSceneMode.Additive);
			}
		}

		private void CloseOverlay()
		{
			if (_overlayClosed == null) return;

			var closed = _overlayClosed;
			_overlayClosed = null;
			SceneManager.UnloadScene(_settings.RewardOverlayScene);
			closed.Resolve();
		}
	}
}
