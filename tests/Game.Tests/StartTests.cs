/*
 * Drives the app's start through each gate: every fact boots a run, advances frames until a scene
 * loads, taps named controls and asserts which scenes loaded or never did.
 */
using System;
using System.Linq;
using Common.Download;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The start: from the app controller's boot chain to the login scene, with its gates.</summary>
	public class StartTests : StartTest
	{
		[Fact]
		public void TheFirstStartWaitsOnTheTermsAndAcceptingThemLeadsToLoginFromThenOn()
		{
			Run.Boot();
			Assert.True(RunUntilScene("Terms"));
			// Extra frames give the start a chance to move on wrongly, so login's absence shows
			// the terms really hold it.
			Host.RunFrames(20);
			Assert.DoesNotContain("Login", Host.LoadedScenes);

			Tap("Accept");
			Assert.True(RunUntilScene("Login"));

			// A fresh boot reaching login without terms shows the acceptance outlasts the run.
			NewRun().Boot();
			Assert.True(RunUntilScene("Login"));
			Assert.DoesNotContain("Terms", Host.LoadedScenes);
		}

		[Fact]
		public void TermsOpenTheDetectedCountrysPageInTheBrowserAndOfflineItsCachedCopy()
		{
			Run.DeviceCountry = "ES";
			Run.Boot();
			RunUntilScene("Terms");
			var termsUrl = Run.Identity.BaseUrl + "legal/es/terms.html";
			var cache = Run.Container.Resolve<DiskCache>();

			Tap("Terms");
			// Waiting for the cache entry too guarantees the later offline tap has a copy to open.
			Assert.True(Host.RunUntil(() => EtceteraAndroid.WebViewOpen && cache.HasItem(new Uri(termsUrl))));
			Assert.Equal(termsUrl, EtceteraAndroid.WebViewUrl);
			Tap("Close");
			Assert.True(Host.RunUntil(() => !SceneManager.GetSceneByName("Browser").isLoaded));
			Assert.False(EtceteraAndroid.WebViewOpen);

			Run.Backend.Stop();
			Tap("Terms");
			Assert.True(Host.RunUntil(() => EtceteraAndroid.WebViewOpen));
			// With the backend stopped, the page must come from disk as a file URL.
			Assert.Equal("file:///" + cache.GetPathFromItem(new Uri(termsUrl)), EtceteraAndroid.WebViewUrl);
		}

		[Fact]
		public void WithoutTheBackendTheStartWaitsUntilRetryFindsItAgain()
		{
			AcceptedTermsBefore();
			var backendUrl = Run.Backend.BaseUrl;
			Run.Backend.Stop();
			Run.Boot();
			Assert.True(RunUntilScene("RequireInternet"));

			Tap("Retry");
			// Retry becomes tappable again once the failed attempt ends, while the scene stays
			// put.
			Assert.True(Host.RunUntil(() => GameObject.Find("Retry").GetComponent<Button>().interactable));
			Assert.Equal("RequireInternet", SceneManager.GetActiveScene().name);

			Run.Backend.Start(backendUrl);
			Tap("Retry");
			Assert.True(RunUntilScene("Login"));
		}

		[Fact]
		public void ABackendThatDemandsANewerAppStopsTheStartOnTheUpdateScene()
		{
			AcceptedTermsBefore();
			Run.Backend.AppVersion = "1.1.0";
			Run.Boot();
			Assert.True(RunUntilScene("UpdateRequired"));
			Host.RunFrames(60);
			Assert.DoesNotContain("Login", Host.LoadedScenes);
		}
	}
}
