/*
 * Drives the listening screen's pages and animator. Start shows the wait page while cooldown 3
 * still runs, else the listen page, and starts reward event handling. A found episode shows the
 * success page, sets two cooldowns and moves on to the reward page. Collecting sends the stored
 * episode to the backend, then locks the buttons until the reward overlay closes. Leaving the
 * screen with an uncollected result still claims it.
 */
using Common;
using Common.Content;
using Common.Download;
using Common.RewardOverlay;
using DG.Tweening;
using CalvaVan.UI;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.EpisodeListenerApp
{
	public class EpisodeListenerMainView : MonoBehaviour
	{
		/// <summary>
		/// Cooldown slot for the screen itself. Episode ids are used as cooldown ids too, in
		/// ShowFoundEpisode.
		/// </summary>
		const uint _cooldownId = 3;
		[SerializeField] Animator _grupAnimator;
		[SerializeField] PageGroup _pageGroup;
		[SerializeField] Page _startPage;
		[SerializeField] Page _listenPage;
		[SerializeField] Page _successPage;
		[SerializeField] Page _failedPage;
		[SerializeField] Page _rewardPage;
		[SerializeField] Page _waitPage;
		[SerializeField] TimerView _countdown;
		[SerializeField] RawImage _episodeThumbnail;

		[Inject] EpisodeListenerController _controller;
		[Inject] ImageDownloadSpinner _imageDownloader;
		[Inject] CooldownController _cooldownController;
		[Inject] RewardController _rewardController;

		[Inject] EpisodeDetectedSignal.Trigger cheatTrigger;

		void Start()
		{
			// A positive remaining duration means the screen is still cooling down, and the
			// countdown is started with that value.
			int duration = _cooldownController.GetDuration(_cooldownId);
			if (duration > 0)
			{
				ShowWaitPage();
				_countdown.SetTimeState(duration, true, null);
			}
			else
			{
				ShowListenPage();

			}
			_rewardController.StartListeningToRewardEvents();
		}

		void OnDestroy()
		{
			// A detected but uncollected episode is still claimed when the view is destroyed,
			// through GetReward.
			if (_controller.HasResult() == true)
			{
				_controller.GetReward();
			}
			_rewardController.StopListeningToRewardEvents();
		}

		public void OnCooldownReady(uint id)
		{
			// Only moves off the wait page. A cooldown ending while any other page is shown
			// changes nothing.
			if (id == _cooldownId && _pageGroup.CurrentPage == _waitPage)
			{
				ShowStartPage();
			}
		}

		public void DisableButtons(bool value)
		{
			GetComponent<CanvasGroup>().interactable = !value;
		}

		public void ShowStartPage()
		{
			// Checks the cooldown again, so asking for the start page while it still runs shows
			// the wait page instead.
			int duration = _cooldownController.GetDuration(_cooldownId);
			if (duration > 0)
			{
				ShowWaitPage();
				_countdown.SetTimeState(duration, true, null);
			}
			else
			{
				_pageGroup.SetCurrentPage(_startPage);
				_grupAnimator.SetTrigger("TryAgain");
			}
		}

		public void ShowListenPage()
		{
			_pageGroup.SetCurrentPage(_listenPage);
			_grupAnimator.SetTrigger("Listen");
		}

		public void ShowFoundEpisode(AcrEpisode video)
		{
			_pageGroup.SetCurrentPage(_successPage);
			_grupAnimator.SetTrigger("Success");
			_imageDownloader.DownloadTo(video.Image, _episodeThumbnail);
			// Locks the screen for 60, and this episode for its own cooldown, or for 24*60*60 =
			// 86400 when the episode gives none.
			_cooldownController.SetCooldown(_cooldownId, 60);
			_cooldownController.SetCooldown(video.Id, video.Cooldown ?? 24 * 60 * 60);

			// Two seconds later the reward page replaces the success page.
			DOVirtual.DelayedCall(2, ShowRewardPage);
		}

		public void ShowFailedPage()
		{
			_pageGroup.SetCurrentPage(_failedPage);
			_grupAnimator.SetTrigger("Fail");
		}

		public void CollectReward()
		{
			if (_controller.HasResult())
			{
				// The start page is shown at once. The button lock only begins once the backend
				// has answered.
				_controller.CollectRewardFromDetectedVideo()
				           .Done(() => WaitOnRewardPromise().Done());
				ShowStartPage();
			}
		}

		public void ShowRewardPage()
		{
			_pageGroup.SetCurrentPage(_rewardPage);
			_grupAnimator.SetTrigger("Hide");
		}

		void ShowWaitPage()
		{
			_pageGroup.SetCurrentPage(_waitPage);
			_grupAnimator.SetTrigger("TryAgain");
		}

		IPromise WaitOnRewardPromise()
		{
			// Buttons stay locked from here until the overlay reports that it has closed, through
			// the promise below.
			DisableButtons(true);
			var promise = new Promise();
			_rewardController.WaitUntilOverlayIsClosed()
			                 .Done(promise.Resolve);
			promise.Done(() => DisableButtons(false));
			return promise;
		}

		public void CheatSucces(int episode)
		{
			AcrEpisode ep = null;
			// Only three ids are handled. Any other id leaves ep null.
			switch (episode)
			{
				case 5687:
					ep = new AcrEpisode(new GalnoRex.Content.AcrEpisodeVO
					{
						acr_code = "32c7b5b87a549c169ecd8ddf5f3abdcd",
                        image = "c7a175fa-9790-478f-b8b6-f659ee2fc060.png",
                        cool_down = 28800,
                        id = 5687,
						name = "620 Grup Jam"
                    });
					break;
				case 1634:
					ep = new AcrEpisode(new GalnoRex.Content.AcrEpisodeVO
					{
                        acr_code = "f28fc5d2a5d5a9c37fb2fcce394f8fa2",
                        image = "fa5ec09a-a930-4e18-9b87-3b178717cf51.png",
                        cool_down = 28800,
                        id = 1634,
						name = "603 Case Clothed"
					});
					break;
				case 1630:
					ep = new AcrEpisode(new GalnoRex.Content.AcrEpisodeVO
					{
                        acr_code = "1db64d44512e8d88608f1837fde33a1e",
                        image = "f6ffd12c-90bb-4bb8-8077-18564dab154f.png",
						cool_down = 28800,
						id = 1630,
						name = "601 Mystery of Loch Mess"
					});
					break;
			}
			// Fires the detected signal as a real detection would, then shows success and stores
			// the episode in the controller.
			cheatTrigger.Fire(ep);
			ShowFoundEpisode(ep);
			_controller.CheatResult(ep);
		}

		void EnableButtons()
		{
			DisableButtons(false);
		}
	}
}
