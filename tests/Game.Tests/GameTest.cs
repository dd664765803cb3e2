using UnityEngine;

namespace Game.Tests
{
	/// <summary>Base of the tests that play after login: the start screen is ready when a test begins.</summary>
	public abstract class GameTest : StartTest
	{
		protected GameTest()
		{
			AcceptedTermsBefore();
			ToStartScreen();
		}

		/// <summary>Boots the run, logs in (as the login screen would, once) and waits for the start screen.</summary>
		protected void ToStartScreen()
		{
			Run.Boot();
			if (!RunUntilScene("Main"))
			{
				Run.LogIn("hero1", "1234");
			}
			Host.RunUntil(() => GameObject.Find("StartScreen") != null && GameObject.Find("StartScreen").GetComponent<CanvasGroup>().interactable);
		}
	}
}
