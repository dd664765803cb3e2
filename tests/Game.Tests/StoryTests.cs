using System.Linq;
using Example;
using TelmeRix;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The intro, the dialogues, the recap of the time away and the tutorial, as a player meets them.</summary>
	public class StoryTests : GameTest
	{
		private const float Frame = 0.05f;

		private static string Text(string name) => Shown<TMP_Text>(name).text;

		private static bool Heard(string clip) => Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);

		/// <summary>Taps the intro's Next once the step has ended (its arrow is up); the tap is taken.</summary>
		private static void NextStep()
		{
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Host.RunFrames(3, Frame);
			SceneKit.Click(Shown<Button>("Next"));
			Assert.Null(GameObject.Find("NextArrow"));
		}

		/// <summary>A new player taps Play and then Next at each step of the intro, up to HQ.</summary>
		private static void PlayIntro()
		{
			Tap("Play");
			Assert.True(RunUntilScene("Intro"));
			for (int step = 0; step < 18; step++) NextStep();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ", 600, Frame));
		}

		[Fact]
		public void ANewPlayerIsToldTheIntroStepByStepAndArrivesInHq()
		{
			Tap("Play");
			Assert.True(RunUntilScene("Intro"));
			var next = Shown<Button>("Next");

			// Taps while the house zooms in, and while the first step grows in, are ignored.
			Host.RunFrames(20, Frame);
			SceneKit.Click(next);
			Assert.True(Host.RunUntil(() => Shown<RectTransform>("HouseZoom") == null, 600, Frame));
			Host.RunFrames(2, Frame);
			SceneKit.Click(next);
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Host.RunFrames(20, Frame);
			Assert.Equal("Another quiet day at home. Too quiet, if you ask me.", Text("DialogueText"));
			Assert.Equal("Prohyas", Text("NameText"));
			Assert.True(Heard("Intro_2"));

			NextStep();
			Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
			Assert.Equal(Localizer.Localize("[introvideo_3]"), Text("DialogueText"));
			Assert.Equal("Vambre", Text("NameText"));
			Assert.True(Heard("Intro_3"));

			for (int step = 2; step < 17; step++)
			{
				NextStep();
				Assert.True(Host.RunUntil(() => GameObject.Find("NextArrow") != null, 600, Frame));
				Assert.Equal(Localizer.Localize("[introvideo_" + (step + 2) + "]"), Text("DialogueText"));
			}
			Assert.Equal("Zange", Text("NameText"));
			NextStep();
			Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "HQ", 600, Frame));
			Assert.Equal(0, Player.Instance.TutorialIndex);
		}
	}
}
