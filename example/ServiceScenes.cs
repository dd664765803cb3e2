using CalvaVan.UI;
using Miteza.Analytics;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The services on the start screen, as the inspector wires them: the help buttons, the companion
	/// app button, the back button's quit handler, and the page and interaction trackers; and the
	/// notification test tool's scene.
	/// </summary>
	public static class ServiceScenes
	{
		public static void Register()
		{
			Host.RegisterScene("NotificationTester", NotificationTesterScene);
		}

		public static void StartScreen(Transform canvas)
		{
			canvas.gameObject.AddComponent<PageTracker>()
				.Set("_stateCall", "ctn:surely_you_quest:home")
				.Set("_sendUserRank", true);
			canvas.gameObject.AddComponent<AndroidQuitHandler>();

			var help = Object("Help", canvas, typeof(RectTransform));
			help.AddComponent<PageTracker>()
				.Set("_stateCall", "ctn:surely_you_quest:help")
				.Set("_section", AnalyticsSection.account);
			var faq = Button("HelpFaq", help.transform);
			faq.gameObject.AddComponent<InteractionTracker>()
				.Set("_interaction", "surely_you_quest:click:help:faq")
				.Set("_page", "ctn:surely_you_quest:help")
				.Set("_section", AnalyticsSection.account)
				.Set("_content", new[] { new InteractionTracker.TrackingContent { Key = "button", Value = "faq" } });
			help.AddComponent<HelpshiftView>()
				.Set("_faqButton", faq)
				.Set("_contactButton", Button("HelpContact", help.transform));

			var companion = Button("CompanionApp", canvas);
			companion.gameObject.AddComponent<Image>();
			companion.gameObject.AddComponent<OpenExternalApp>()
				.Set("_androidImage", Resources.Load<Sprite>("UI/CompanionApp"));

		}

		/// <summary>The notification test tool, its buttons calling it with 60 seconds.</summary>
		private static void NotificationTesterScene()
		{
			var tester = Add<NotificationTester>("NotificationTester");
			Button("TestNotification", tester.transform).onClick.AddListener(() => tester.Schedule(60));
			Button("TestDailyNotification", tester.transform).onClick.AddListener(() => tester.ScheduleDaily(60));
			Button("TestCancelNotifications", tester.transform).onClick.AddListener(tester.Cancel);
		}
	}
}
