using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
	/// <summary>
	/// Base of the tests that start the game as the example does, with private stand-in servers and saved
	/// data in a fresh folder.
	/// </summary>
	public abstract class StartTest : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		protected GameRun Run;

		protected StartTest()
		{
			Run = NewRun();
		}

		/// <summary>A new run of the app on the same device: what it saved stays, the servers start afresh.</summary>
		protected GameRun NewRun()
		{
			Run?.Dispose();
			Run = new GameRun(DataPath);
			Run.StartPrivateServers();
			return Run;
		}

		protected static void AcceptedTermsBefore()
		{
			PlayerPrefs.SetInt("calvavan.readTermsAndConditions", 1);
		}

		protected static bool RunUntilScene(string scene)
		{
			return Host.RunUntil(() => SceneManager.GetActiveScene().name == scene || SceneManager.GetSceneByName(scene).isLoaded);
		}

		public void Dispose()
		{
			Run.Dispose();
		}
	}
}
