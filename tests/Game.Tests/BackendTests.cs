/*
 * Checks country detection, error answers and backend event signals against the test backend. The
 * constructor calls AcceptedTermsBefore, boots the run and runs until the Login scene, so every
 * test starts there. SignedIn authenticates a fresh UUID and waits for the answer before it
 * returns that UUID.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Common.Repositories;
using GalnoRex;
using GalnoRex.Content;
using GalnoRex.Signals;
using RestSharp;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.PlayerHands;

namespace Game.Tests
{
	/// <summary>The backend's country detection, errors and events, as the start's installers join them.</summary>
	public class BackendTests : StartTest
	{
		public BackendTests()
		{
			AcceptedTermsBefore();
			Run.Boot();
			RunUntilScene("Login");
		}

		private Guid SignedIn()
		{
			var uuid = Guid.NewGuid();
			Wait(Run.Container.Resolve<BackendService>().AuthenticateFromMelvevia(uuid + "|telmerixs.authn|key"));
			return uuid;
		}

		[Fact]
		public void TheCountryOfTheDeviceLocaleIsAskedOnceKeptAndToldAndAnOverrideWins()
		{
			Run.DeviceCountry = "CA";
			Run.Backend.SetDeviceCountry("CA", "US");
			var uuid = SignedIn();
			var detector = Run.Container.Resolve<ICountryDetector>();

			Assert.Equal("US", Wait(detector.DetectCountry()));
			// The second detection must send no request, so the first result is kept.
			int asked = Run.Backend.Requests.Count;
			Assert.Equal("US", Wait(detector.DetectCountry()));
			Assert.Equal(asked, Run.Backend.Requests.Count);
			Wait(Run.Container.Resolve<BackendService>().GetMe());
			// The player's record on the backend holds US, so the detected country was passed on
			// to it.
			Assert.Equal("US", Run.Backend.GetPlayer(uuid).Country);

			Run.Container.Resolve<CountryCodeDetectOverride>().SetCountryCodeOverride("es");
			// The override "es" comes back upper-cased and replaces the kept country at once,
			// without a new detection.
			Assert.Equal("ES", detector.LastDetectedCountryCode);
			Assert.Equal("ES", Wait(detector.DetectCountry()));
		}

		[Fact]
		public void AnErrorAnswerOpensTheErrorSceneOnceWithItsMessageAndDismissClosesIt()
		{
			SignedIn();
			var backend = Run.Container.Resolve<BackendService>();
			// Two failing unlocks must open only one Error scene; the ten extra frames let a
			// second load show up if one were made.
			backend.SwordExternalUnlock(999);
			backend.SwordExternalUnlock(998);
			Assert.True(RunUntilScene("Error"));
			Host.RunFrames(10);

			Assert.Single(Host.LoadedScenes, s => s == "Error");
			// The message shown is the localized text of the error code, wrapped in parentheses.
			Assert.Equal("(" + Localizer.Localize("[error.sword_not_found]") + ")", GameObject.Find("Message").GetComponent<TMP_Text>().text);
			Tap("Dismiss");
			Assert.False(SceneManager.GetSceneByName("Error").isLoaded);

			var networkErrors = 0;
			Run.Container.Resolve<NetworkErrorSignal>().Event += (message, full, response) => networkErrors++;
			// With the backend stopped, GetMe fails at the network level, which opens the Error
			// scene again and fires NetworkErrorSignal exactly once.
			Run.Backend.Stop();
			backend.GetMe();
			Assert.True(RunUntilScene("Error"));
			Assert.Equal(1, networkErrors);
		}

		[Fact]
		public void AnAnswerWithEventsFiresTheirSignals()
		{
			SignedIn();
			var unlocked = new List<uint>();
			Run.Container.Resolve<SwordUnlockEventSignal>().Event += data => unlocked.Add(data.swordId);
			Wait(Run.Container.Resolve<ContentManager>().SyncAllContent());
			var sword = Run.Container.Resolve<SwordRepository>().GetSwordBySlug("rocket");

			Wait(Run.Container.Resolve<BackendService>().SwordExternalUnlock(sword.Id));

			Assert.Equal(new[] { sword.Id }, unlocked);
		}

		[Fact]
		public void ErrorAnswersGoToTheSignalOfTheirStatusAndCode()
		{
			var handler = Run.Container.Resolve<BackendErrorHandler>();
			var signals = new List<string>();
			Run.Container.Resolve<AuthorizationErrorSignal>().Event += e => signals.Add("auth " + e.code);
			Run.Container.Resolve<CooldownErrorSignal>().Event += (id, seconds) => signals.Add("cooldown " + id + " " + seconds);
			Run.Container.Resolve<BackendErrorSignal>().Event += (e, full, r) => signals.Add("error " + e.code);
			// Builds an answer whose request carries the given parameters, which is where the
			// handler finds the content item id.
			IRestResponse Answer(HttpStatusCode status, params Parameter[] parameters)
			{
				var request = new RestRequest("commands/x", Method.POST);
				foreach (var p in parameters) request.AddParameter(p);
				return new RestResponse { StatusCode = status, Request = request };
			}

			handler.HandleError(new ErrorResponseVO { code = "error.sword_not_found" }, Answer(HttpStatusCode.Unauthorized));
			handler.HandleError(new ErrorResponseVO { code = "error.auth_token_invalid" }, Answer(HttpStatusCode.BadRequest));
			handler.HandleError(new ErrorResponseVO { code = "error.ad_sword_cool_down", message = "30" }, Answer(HttpStatusCode.TooManyRequests));
			handler.HandleError(new ErrorResponseVO { code = "error.content_item_cool_down", message = "soon" },
				Answer(HttpStatusCode.TooManyRequests, new Parameter(ParamIds.ContentItem, 7u, ParameterType.QueryString)));
			handler.HandleError(new ErrorResponseVO { code = "error.daily_reward_cool_down", message = "5" }, Answer(HttpStatusCode.TooManyRequests));
			handler.HandleError(new ErrorResponseVO { code = "error.sword_already_unlocked" }, Answer(HttpStatusCode.Conflict));

			// The order follows the calls. A 401 goes to the auth signal whatever its code, and
			// error.auth_token_invalid does too under a 400. The ad sword cooldown gives id 2 and
			// 30 seconds from its message. The content item cooldown takes id 7 from the query and
			// 0 seconds from the non-numeric message. The daily reward cooldown falls to the
			// general error signal, and the 409 raises nothing.
			Assert.Equal(new[] { "auth error.sword_not_found", "auth error.auth_token_invalid", "cooldown 2 30", "cooldown 7 0", "error error.daily_reward_cool_down" }, signals);
		}
	}
}
