using System.Collections.Generic;
using System.Linq;
using Miteza.Analytics;
using TelmeRix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>HQ and the player menu, reached as a returning player: Play, then HQ.</summary>
	public class HqTests : GameTest
	{
		private readonly List<string> _pages = new List<string>();

		public HqTests()
		{
			Run.Container.Resolve<AppDictSignal>().Event += (page, section, subsection, data) => _pages.Add(page);
			Run.Container.Resolve<AppPageSignal>().Event += (page, section, subsection) => _pages.Add(page);
		}

		private static void ToHq(int tutorialIndex = 3)
		{
			Player.Instance.TutorialIndex = tutorialIndex;
			Tap("Play");
			Assert.True(Active("HQ"));
		}

		private static void ToPlayerMenu(int tutorialIndex = 3)
		{
			ToHq(tutorialIndex);
			Tap("ToPlayerMenu");
			Assert.True(Active("PlayerMenu"));
			Host.RunFrames(40);
		}

		/// <summary>Runs frames until the scene loader has made the scene the active one.</summary>
		private static bool Active(string scene)
		{
			bool active = Host.RunUntil(() => SceneManager.GetActiveScene().name == scene);
			Host.RunFrames(3);
			return active;
		}

		private static T Shown<T>(string name) where T : Component
		{
			return Example.PlayerHands.Shown<T>(name);
		}

		[Fact]
		public void RoomsSlideBetweenTrophiesHubAndSwordsAndTheDoorLeadsToTheLastKingdom()
		{
			ToHq();
			var camera = Camera.main.transform;
			var rooms = new[] { "TrophyRoom", "Hub", "SwordRoom" }.Select(r => GameObject.Find(r)).ToArray();
			var collection = GameObject.Find("Collection").GetComponent<Animator>();
			Assert.Equal(0f, camera.position.x);
			Assert.Equal(new[] { false, true, false }, rooms.Select(r => r.GetComponent<GraphicRaycaster>().enabled));
			Assert.Equal(new[] { "ctn:surely_you_quest:home" }, _pages);

			Tap("Right");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Assert.Equal(19.2f, camera.position.x, 3);
			Assert.Equal(new[] { 0f, 0f, 1f }, rooms.Select(r => r.GetComponent<CanvasGroup>().alpha));
			Assert.True(rooms[2].GetComponent<GraphicRaycaster>().enabled);
			Assert.False(collection.GetBool("Hidden"));
			Assert.Equal("ctn:surely_you_quest:sword collection", _pages.Last());

			Tap("Left");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Tap("Left");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Assert.Equal(-19.2f, camera.position.x, 3);
			Assert.True(rooms[0].GetComponent<GraphicRaycaster>().enabled);
			Assert.True(collection.GetBool("Hidden"));

			Tap("Right");
			Assert.True(Host.RunUntil(() => Shown<Button>("Left") != null));
			Tap("Door");
			Assert.True(Active(MapDataController.Instance.LastVisitedKingdom.ToString()));
		}
	}
}
