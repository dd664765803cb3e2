using CalvaVan.UI;
using Common;
using SeldeTra.EpisodeListenerApp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEventExt;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The episode listener scene, which the kingdom screen's Collect button opens: the listener's pages (start,
	/// listen, success, failed, reward and wait, with the wait page's countdown), the microphone listener, and the
	/// event listener that hands the cooldown and failure signals to the main view and the failed page.
	/// </summary>
	public static class EpisodeScenes
	{
		/// <summary>The seconds the listen page listens for an episode.</summary>
		public const float ListenTime = 20f;

		public static void Register()
		{
			Host.RegisterScene(KingdomScenes.CollectScene, Listener);
		}

		private static void Listener()
		{
			var installer = Add<EpisodeListenerInstaller>("EpisodeListenerInstaller");
			Context(installer);
			var canvas = Object("EpisodeListener", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(Animator));
			var mainView = canvas.AddComponent<EpisodeListenerMainView>();
			var pages = Add<PageGroup>("Pages", canvas.transform);
			Page Page(string name)
			{
				var page = Object(name, pages.transform, typeof(RectTransform), typeof(CanvasGroup));
				page.SetActive(false);
				return page.AddComponent<Page>();
			}

			var start = Page("StartPage");
			Button("Listen", start.transform).onClick.AddListener(mainView.ShowListenPage);
			var listen = Page("ListenPage");
			listen.gameObject.AddComponent<TimedListener>()
				.Set("_timerText", Add<TextMeshProUGUI>("ListenText", listen.transform)).Set("_listenTime", ListenTime);
			var success = Page("SuccessPage");
			var failed = Page("FailedPage");
			var failedView = failed.gameObject.AddComponent<FailedPageView>().Set("_errorText", Add<TextMeshProUGUI>("ErrorText", failed.transform));
			Button("TryAgain", failed.transform).onClick.AddListener(mainView.ShowStartPage);
			var reward = Page("RewardPage");
			Button("CollectReward", reward.transform).onClick.AddListener(mainView.CollectReward);
			var wait = Page("WaitPage");
			var countdown = wait.gameObject.AddComponent<TimerView>().Set("_hours", Add<TextMeshProUGUI>("Hours", wait.transform))
				.Set("_minutes", Add<TextMeshProUGUI>("Minutes", wait.transform)).Set("_seconds", Add<TextMeshProUGUI>("Seconds", wait.transform));

			mainView.Set("_grupAnimator", canvas.GetComponent<Animator>()).Set("_pageGroup", pages)
				.Set("_startPage", start).Set("_listenPage", listen).Set("_successPage", success).Set("_failedPage", failed)
				.Set("_rewardPage", reward).Set("_waitPage", wait).Set("_countdown", countdown)
				.Set("_episodeThumbnail", Add<RawImage>("Thumbnail", success.transform));

			var onCooldownReady = new EpisodeEventListener.UintEvent();
			onCooldownReady.AddListener(mainView.OnCooldownReady);
			var onEpisodeFailed = new StringEvent();
			onEpisodeFailed.AddListener(failedView.HandleFailedEpisode);
			Add<EpisodeEventListener>("EpisodeEventListener").Set("_onCooldownReady", onCooldownReady).Set("_onEpisodeFailed", onEpisodeFailed);

			installer.Set("_mainView", mainView).Set("_acrListener", Add<AcrCloudListener>("AcrCloudListener"));
		}
	}
}
