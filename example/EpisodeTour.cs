using System;
using System.Linq;
using CalvaVan.UI;
using Common.RewardOverlay;
using SeldeTra.EpisodeListenerApp;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Example.PlayerHands;

namespace Example
{
	/// <summary>
	/// In a kingdom, taps Collect while the microphone hears a recording and tells each page of the episode listener:
	/// a recognised episode's reward is collected and the listener then waits its minute; a listener that opens
	/// waiting lets the minute run out in real time and listens again; a failure tells its reason and text, then the
	/// player taps Try again while the microphone hears the next recording, if any.
	/// </summary>
	public static class EpisodeTour
	{
		/// <summary>The recording: the audio it holds, as the recognition service knows it ("ep-101"; several
		/// joined by ','; "silence": nothing); recordings heard one after another are joined by '/'.</summary>
		public static void Run(GameRun run, string recordings)
		{
			var next = new System.Collections.Generic.Queue<string>(recordings.Split('/'));
			var recording = next.Dequeue();
			Host.Microphone.Hearing = recording == "silence" ? null : recording;
			run.Container.Resolve<EpisodeDetectedSignal>().Event += e => Console.WriteLine("step: recognised episode " + e.Id);
			run.Container.Resolve<EpisodeDetectionFailedSignal>().Event += reason => Console.WriteLine("step: not recognised: " + reason);
			var rewards = run.Container.Resolve<RewardController>();
			rewards.OnSwordUnlock += d => Console.WriteLine("reward: sword " + d.swordId + ", " + d.amount + " XP");
			rewards.OnCredits += d => Console.WriteLine("reward: " + d.amount + " credits");
			rewards.OnChest += d => Console.WriteLine("reward: chest " + d.rewardCollectionId + " of level " + d.level);
			rewards.OnContentItem += d => Console.WriteLine("reward: " + d.type + " " + d.contentItemId);

			Console.WriteLine("player: taps Collect; the microphone hears " + (Host.Microphone.Hearing ?? "nothing"));
			Tap("Collect");
			bool collected = false;
			Page shown = null;
			for (var end = DateTime.UtcNow.AddSeconds(90); DateTime.UtcNow < end; System.Threading.Thread.Sleep(10))
			{
				Host.RunFrame();
				var group = UnityEngine.Object.FindObjectOfType<PageGroup>();
				if (group == null || group.CurrentPage == shown) continue;
				shown = group.CurrentPage;
				Console.WriteLine("page: " + shown.name);
				if (shown.name == "FailedPage")
				{
					Console.WriteLine("step: the failed page says \"" + Shown<TextMeshProUGUI>("ErrorText").text + "\"");
					if (next.Count == 0) return;
					recording = next.Dequeue();
					Host.Microphone.Hearing = recording == "silence" ? null : recording;
					Console.WriteLine("player: taps Try again; the microphone hears " + (Host.Microphone.Hearing ?? "nothing"));
					Tap("TryAgain");
				}
				if (shown.name == "WaitPage")
				{
					Console.WriteLine("step: the countdown shows " + string.Join(":", new[] { "Hours", "Minutes", "Seconds" }.Select(t => Shown<TextMeshProUGUI>(t).text)));
					if (collected) return;
				}
				if (shown.name == "RewardPage")
				{
					Console.WriteLine("player: taps Collect reward");
					Tap("CollectReward");
					Func<bool> overlay = () => SceneManager.GetSceneByName("RewardOverlay").isLoaded;
					collected = Host.RunUntil(overlay) && Host.RunUntil(() => !overlay(), 12000);
					Console.WriteLine("step: the reward overlay closed; the listener " + (group.GetComponentInParent<CanvasGroup>().interactable ? "can" : "cannot") + " be used");
					shown = null;
				}
				if (shown != null && shown.name == "StartPage")
				{
					Console.WriteLine("player: taps Listen");
					Tap("Listen");
				}
			}
		}
	}
}
