using System;
using System.IO;
using Example;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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

		/// <summary>Lets frames pass until the promise settles, either way.</summary>
		protected static void Wait(IPromise promise)
		{
			bool settled = false;
			promise.Done(() => settled = true, e => settled = true);
			Assert.True(Host.RunUntil(() => settled));
		}

		/// <summary>As Wait, and gives what the promise resolved with (the default when it was rejected).</summary>
		protected static T Wait<T>(IPromise<T> promise)
		{
			T result = default(T);
			bool settled = false;
			promise.Done(r => { result = r; settled = true; }, e => settled = true);
			Assert.True(Host.RunUntil(() => settled));
			return result;
		}

		public void Dispose()
		{
			Run.Dispose();
		}
	}
}
